[System.Serializable]
public class AdmobBanner : UnityEngine.MonoBehaviour
{
    public string publisherId;
    public float refreshRate;
    public string testDevice;
    /// <summary>
    /// Defaults set here are replaced by any values Unity has serialized for this component.
    /// </summary>
    public AdmobBanner()
    {
        publisherId = "ca-app-pub-0000000000000000/0000000000";
        refreshRate = 60f;
        testDevice = string.Empty;
    }
    public void Start()
    {
        // Unity calls Start once, passing the configured values to AdBannerObserver.
        AdBannerObserver.Initialize(publisherId, testDevice, refreshRate);
    }
    
    public void Main()
    {
    }
}
