/*
 * Concrete menu manager; all behaviour, including opening screens by name, is inherited.
 */
using UnityEngine;
using LorvaTor;

public class MenuManager : MenuManagerBase
{}
