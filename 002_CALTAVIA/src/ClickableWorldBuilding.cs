using UnityEngine;

public class ClickableWorldBuilding : MonoBehaviour
{
    public int ResourcesLeft;
}
