/*
 * Config asset in Resources/LocalManagers, created from the LocalManagers menu, that holds the UI
 * click sound clip.
 */
using Sirenix.OdinInspector;
using UnityEngine;
using Sirenix.Utilities;

[CreateAssetMenu(menuName = "LocalManagers/SoundManagerLocal")]
[GlobalConfig("Resources/LocalManagers", UseAsset = true)]
[HideMonoScript]
[HideReferenceObjectPicker]
public class SoundManagerLocal : GlobalConfig<SoundManagerLocal>
{
    [Header("Clips")]
    [NotNull]
    public AudioClip UIClickSFX;
}
