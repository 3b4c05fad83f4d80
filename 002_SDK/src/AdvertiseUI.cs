/*
 * Keeps a collider plane over the banner's screen area in step with the scene's AdvertiseView.
 * Start sizes the plane from the banner rectangle through the 2D camera. The plane's active state
 * then follows IsAdView on enable and on OnAdViewNotify, which AdvertiseView.Begin and End call.
 * The touch handlers stop or advance ads through the same view.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent (typeof(UIButton3D))]
public class AdvertiseUI : MonoBehaviour {

	private AdvertiseView view;

	public Camera camera2d;

	public GameObject ignorePlane;


	public void Start(){
		view=AdvertiseView.GetObjectInScene();
		if(view!=null){

			// Screen point (0, Screen.height) is the top-left corner, where the plane is anchored.
			Vector3 temp=this.camera2d.ScreenToWorldPoint(new Vector3 (0, Screen.height, 0));

			this.ignorePlane.transform.localPosition=new Vector3(temp.x,temp.y,ignorePlane.transform.position.z);

			temp=this.camera2d.ScreenToWorldPoint(Vector3.zero);

			// Measuring from the screen origin turns the banner's pixel size into world units, so
			// a 640x96 BannerArea gives a box covering 640 by 96 screen pixels.
			Vector3 point=this.camera2d.ScreenToWorldPoint(new Vector3 (view.BannerArea.width, view.BannerArea.height, 0));

			BoxCollider plane=this.ignorePlane.GetComponent<BoxCollider>();

			plane.size=new Vector3(point.x-temp.x,point.y-temp.y,1f);

			// Offsetting the centre by half the size, right and down, makes the box grow from its
			// top-left anchor into the screen.
			plane.center=new Vector3(plane.size.x/2f,-plane.size.y/2f,0f);

			ignorePlane.SetActive(view.IsAdView);
		}
	}


	private void OnEnable(){
		if(view==null){
			return;
		}

		ignorePlane.SetActive(view.IsAdView);
	}

	public void OnAdViewNotify(){
		if(view==null){
			return;
		}
		ignorePlane.SetActive(view.IsAdView);
	}


	public void OnTouch_Off(){
		if(view==null){
			return;
		}

		view.AdStop();
		if(ignorePlane.activeSelf){
			ignorePlane.SetActive(false);
			AppGoogleAnalytics.SendEvent ("広告", "非表示操作", string.Empty, 0);
			// The other tagged planes are switched off as well, so every blocker goes away along
			// with this one.
			GameObject[] ignorePlanes=GameObject.FindGameObjectsWithTag("AdvertiseIgnorePlane");
			if(ignorePlanes!=null){
				for(int i=0;i<ignorePlanes.Length;++i){
					ignorePlanes[i].SetActive(false);
				}
			}

		}
	}


	public void OnTouch_AdNext(){
		if(view==null){
			return;
		}
		view.AdNext();

	}


	public static AdvertiseUI[] GetObjectsInScene(){
		GameObject[] list=GameObject.FindGameObjectsWithTag("AdvertiseUI");

		if(list==null){
			return null;
		}

		AdvertiseUI[] adList=new AdvertiseUI[list.Length];

		for(int i=0;i<adList.Length;++i){
			adList[i]=list[i].GetComponent<AdvertiseUI>();
		}

		return adList;

	}

}
