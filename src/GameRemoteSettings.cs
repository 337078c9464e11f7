/*
 * Concrete remote-settings type that adds no members to GameRemoteSettingsBase.
 */
using LorvaTor;

public class GameRemoteSettings : GameRemoteSettingsBase
{}
