using UnityEngine;




/**
 * Testing InAppPurchasing
*/
public class ItemsaleManager : MonoBehaviour
{
    /// <summary>
    /// Start and BuyProduct have empty bodies.
    /// </summary>
    void Start()
    {
    }

    public void BuyProduct()
    {
    }
}
