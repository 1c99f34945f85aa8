/*
 * Handles buying a night course with coins. When shown, it fills in the price and shows either a
 * confirm view or a not-enough view; its buttons charge the coins and mark the purchase, return to
 * course select, or open the shop.
 */
using UnityEngine;

public class PurchaseCourseController : GUIViewButtonEventList {
    public GUIViewText m_costText;
    public GUIView m_notEnoughView;
    public GUIView m_confirmView;
    public int m_cost = 3000;

    protected override void ProcessToggle() {
        if (Toggle) {
            SelectCourseController.GetInstance().m_waterNightLock.Toggle = false;
            m_costText.DisplayText = "Purchase the\nLost Islands Night Course\nfor " + m_cost + " coins?";
            // Example: a cost of 3000 with 2999 coins shows the not-enough view.
            bool can = m_cost <= StatManager.GetInstance().GetCoinCount();
            m_notEnoughView.Toggle = !can;
            m_confirmView.Toggle = can;
        }
    }

    /// <summary>
    /// Does not recheck the balance; it relies on the confirm view appearing only when the coins
    /// cover the cost.
    /// </summary>
    public void Yes(GUIViewButton button) {
		StatManager.GetInstance().DecrementCoins(m_cost);
		StatManager.GetInstance().SetToPurchased("WaterNightsLevels");
        GUIViewCore.Instance.SwitchController("SelectCourseController");
		GetComponent<AudioClipPlayer>().PlaySound("BuySound_Once");
    }

    public void No(GUIViewButton button) {
        GUIViewCore.Instance.SwitchController("SelectCourseController");
		GetComponent<AudioClipPlayer>().PlaySound("Select_Once");
    }

    public void Ok(GUIViewButton button) {
        GUIViewCore.Instance.SwitchController("SelectCourseController");
		GetComponent<AudioClipPlayer>().PlaySound("Select_Once");
    }

    public void VisitStore(GUIViewButton button) {
		GetComponent<AudioClipPlayer>().PlaySound("Select_Once");
		GUIViewCore.Instance.SwitchController("ShopController");
        // Requires an active object named Coins10000, since GameObject.Find returns null
        // otherwise.
        ShopViewController.GetInstance().m_scroller.SetCenterView(GameObject.Find("Coins10000").GetComponent<GUIView>(), true);
    }
}
