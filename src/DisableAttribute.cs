using UnityEngine;

/// <summary>
/// インスペクター上で編集不可にする ([Disable])
/// Marks a serialized field that is shown for inspection only; the code sets it at run time.
/// It has no effect on play.
/// </summary>
public class DisableAttribute : PropertyAttribute
{
}
