/*
 * A shop zone: entering shows the item display and makes this the player's current shop, and
 * exiting hides it and unregisters it. CharController reads the price and item type when the
 * player uses the shop.
 */
using UnityEngine;

public class ShopEvent : EventTrigger
{
    [SerializeField]
    private GameObject m_ObjectToShow;
    [SerializeField]
    private ItemType m_Type;
    [SerializeField]
    private int m_Price;
    [SerializeField]
    private bool m_EnabledByDefault;

    public ItemType GetItemType()
    {
        return m_Type;
    }

    public int GetPrice()
    {
        return m_Price;
    }

    // Start is called before the first frame update
    void Start()
    {
        m_ObjectToShow.SetActive(m_EnabledByDefault);
    }

    protected override void OnEventTriggerEnter()
    {
        m_ObjectToShow.SetActive(true);
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>().RegisterShop(this);
    }

    protected override void OnEventTriggerExit()
    {
        m_ObjectToShow.SetActive(false);
        // Unregistering clears the player's shop only if it is still this one.
        GameObject.FindGameObjectWithTag("Player").GetComponent<CharController>().UnregisterShop(this);
    }
}
