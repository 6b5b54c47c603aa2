// Stand-in for the Twitter sign-in: no sign-in service can be reached here.
using UnityEngine;

public class TwitterManager : MonoBehaviour
{
    public void StartLogin()
    {
        Debug.Log("twitter sign-in is not available here");
    }
}
