/*
 * Holds the sound-effect clips that other code passes to PlaySFX, such as LevelManager's
 * high-score and level-complete cues.
 */
using UnityEngine;
using Sirenix.OdinInspector;
using LorvaTor;

public class SoundManager : SoundManagerBase
{
	[NotNull]
    public AudioClip DiamondPickUp;
    [NotNull]
    public AudioClip NitroPickUp;
    [NotNull]
    public AudioClip ShieldPickUp;
    [NotNull]
	public AudioClip Exploding;
	[NotNull]
	public AudioClip PassingHighscore;
	[NotNull]
	public AudioClip CompletingLevel;
}
