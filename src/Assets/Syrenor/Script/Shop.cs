/*
 * Hooks each product child's Button to buy the id at the same index in InAppPurchase.ids, so child
 * order must match ids.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour
{
    [SerializeField] Transform tfProducts;
    [SerializeField] InAppPurchase inApp;
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < tfProducts.childCount; i++)
        {
            // A copy of i, so each listener captures its own index.
            int _i = i;
            var item = tfProducts.GetChild(i);
            item.transform.Find("Button").GetComponent<Button>().onClick.AddListener(() =>
            {
                inApp.BuyProductID(InAppPurchase.ids[_i]);
            });
        }
    }
}
