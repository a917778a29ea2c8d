using UnityEngine;

/// <summary>
/// 入力拡張
/// Base of the input extension component that lives on the SetupAssetData object
/// (InputExtensionSetupData). The game reads its input through Unity's Input directly, so the base
/// adds nothing of its own.
/// </summary>
public class InputExtension : MonoBehaviour
{
}
