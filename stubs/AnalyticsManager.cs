// Stand-in for the analytics service: each event is logged.
using UnityEngine;

public class AnalyticsManager : MonoBehaviour
{
    public void sendFacebookLikedData()
    {
        Debug.Log("analytics: facebook liked");
    }

    public void sendTwitterFollowedData()
    {
        Debug.Log("analytics: twitter followed");
    }
}
