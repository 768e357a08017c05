using UnityEngine;

/// <summary>
/// Contains no members.
/// </summary>
public class TextManager : MonoBehaviour
{

}
