using UnityEngine;
using System.Collections;

public class MyInAppAdManager : MonoBehaviour {
    public GameObject LblAdOrder_Prefab;
    public GameObject lbl_verifyInternet;
    public GameObject lbl_loading;

    public GameObject BackButton;

    // Use this for initialization
    void Awake () {
		if (BackButton != null)
        {
			UIEventListener.Get(BackButton).onClick = BackButtonOnClick;
		}
	}
	
	void OnApplicationPause(bool pause){
		if (pause == false)
			OnEnable();
    }

	void OnEnable(){

		DestroyInAppAdButtons();
		if (IsThereInternetConnection())
        {
			lbl_verifyInternet.SetActive(false);
            lbl_loading.SetActive(true);
            StartCoroutine(loadAdsNew());
        }
        else
        {
			lbl_verifyInternet.SetActive(true);
			lbl_loading.SetActive(false);
        }

	} 

	private void DestroyInAppAdButtons()
    {
		GameObject InAppAdGridGO;
		int childCount;

		InAppAdGridGO = GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview/Grid");

		childCount = InAppAdGridGO.transform.childCount;
		while (childCount > 0)
        {
			NGUITools.Destroy(InAppAdGridGO.transform.GetChild(0).gameObject);
			childCount --;
		}
		InAppAdGridGO.GetComponent<UIGrid>().Reposition();
	}

	void BackButtonOnClick(GameObject receivedObj)
    {
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();
		GameObject.Find ("GameManager").GetComponent<MyScreensLoader> ().GoBack ();
	}
	
	IEnumerator loadAdsNew()
    {
		WWWForm form = new WWWForm();
		form.AddField( "platform", MyGameConstants.IN_APP_AD_PLATFORM );
		form.AddField( "language", Localization.language );
		WWW InAppAdData = new WWW (MyGameConstants.IN_APP_AD_URL, form);
        yield return InAppAdData;

		lbl_loading.SetActive(false);

		if ( InAppAdData.error != null )
        {
            Debug.Log( InAppAdData.error );
			lbl_verifyInternet.SetActive(true);
		}
        else
        {
			showAd( InAppAdData.text );
		}
	}
	
	private void showAd(string adString) {
		GameObject InAppAdGridGO = GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview/Grid");
		
		string[] stringSeparators = new string[] {"|"};
		string[] result = adString.Split (stringSeparators, System.StringSplitOptions.None);
		
		int numberOfApps = result.Length/4;
		GameObject tempAppAdGO;
		MyInAppAdButtonManager myInAppAdButtonManager;
		for (int i = 0; i < numberOfApps; i++)
        {
			tempAppAdGO = NGUITools.AddChild(InAppAdGridGO, LblAdOrder_Prefab);
			tempAppAdGO.name = (MyGameConstants.PREFIX_IP_APP_AD_ID + i).ToString();
			myInAppAdButtonManager = tempAppAdGO.GetComponent<MyInAppAdButtonManager>();

			myInAppAdButtonManager.appOrder = (i+1).ToString();
			myInAppAdButtonManager.appName  = result[(4*i)];
			myInAppAdButtonManager.appDescription = result[4*i + 1].Replace("<br>", "\n");
			myInAppAdButtonManager.appIcon = result[(4*i) + 2];
			myInAppAdButtonManager.appURL = result[(4*i) + 3];

			UIEventListener.Get(tempAppAdGO).onClick = AdButtonOnClick;
		}
		
		InAppAdGridGO.GetComponent<UIGrid>().Reposition();
		GameObject scrollviewGO = GameObject.Find ("/UI Root/Camera/InAppAdScreen/Scrollview");
		scrollviewGO.GetComponent<UIScrollBar>().value = 0;
	}
	
	private void AdButtonOnClick(GameObject ReceivedGO)
    {
		GameObject.Find("SoundManager").GetComponent<MySoundManager>().PlaySoundClick();

		Application.OpenURL(ReceivedGO.GetComponent<MyInAppAdButtonManager>().appURL);
	}

	private bool IsThereInternetConnection()
    {
#if UNITY_EDITOR
		return true;
#endif
		if (Application.internetReachability != NetworkReachability.NotReachable)
        {
            return true;
        }
        else
        {
			return false;
		}
	}
}
