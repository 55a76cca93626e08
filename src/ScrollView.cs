using UnityEngine;

/// <summary>
/// The level menu's scroll area; the pager does the paging.
/// </summary>
public class ScrollView : MonoBehaviour
{
}
