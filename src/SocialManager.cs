/*
 * Concrete social manager that adds no members to SocialManagerBase.
 */
using LorvaTor;

public class SocialManager : SocialManagerBase
{}
