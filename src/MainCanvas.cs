using UnityEngine;

/// <summary>
/// Holds the resize handles that Item shows around the selected piece.
/// </summary>
public class MainCanvas : MonoBehaviour
{
    public Pivot pivotLT;
    public Pivot pivotLB;
    public Pivot pivotRT;
    public Pivot pivotRB;
    public Pivot pivotT;
    public Pivot pivotB;
    public Pivot pivotL;
    public Pivot pivotR;
}
