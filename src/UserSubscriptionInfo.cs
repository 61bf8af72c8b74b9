/*
 * Shows the badge for the player's subscription package and its period text. setData turns on the
 * one badge whose name matches Gold, Silver, Bronze or Free, and turns the others off. If that
 * badge is already active, nothing is switched. A package name other than these four leaves the
 * badges as they were, though the period text is still updated.
 */
using Messages;
using UnityEngine;
using UnityEngine.UI;

public class UserSubscriptionInfo : MonoBehaviour
{

    [SerializeField] private GameObject goldSubscription;
    [SerializeField] private GameObject silverSubscription;
    [SerializeField] private GameObject bronzeSubscription;
    [SerializeField] private GameObject freeSubscription;

    [SerializeField] private Text SubscriptionDuration;

    public void setData(MyStorePackage myStorePackage)
    {
        // The period text is set for every package name, even unknown ones.
        SubscriptionDuration.text = myStorePackage.packagePeriod;

        if (myStorePackage.packageName == "Gold")
        {
            if (!goldSubscription.activeSelf)
            {
                disableAll();
                goldSubscription.SetActive(true);
            }
        }
        else if (myStorePackage.packageName == "Silver")
        {
            if (!silverSubscription.activeSelf)
            {
                disableAll();
                silverSubscription.SetActive(true);
            }
        }
        else if (myStorePackage.packageName == "Bronze")
        {
            if (!bronzeSubscription.activeSelf)
            {
                disableAll();
                bronzeSubscription.SetActive(true);
            }
        }
        else if (myStorePackage.packageName == "Free")
        {
            if (!freeSubscription.activeSelf)
            {
                disableAll();
                freeSubscription.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Turns all four badges off before one is turned back on.
    /// </summary>
    private void disableAll()
    {
        silverSubscription.SetActive(false);
        bronzeSubscription.SetActive(false);
        freeSubscription.SetActive(false);
        goldSubscription.SetActive(false);
    }

}
