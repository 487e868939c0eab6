/*
 * Pages the level grid sideways, either with the arrow buttons or by dragging and flicking. Pages
 * sit xDiff (900) local units apart, and the current page index is recomputed from
 * levelsParentGO's local x each time. The static isScrolling flag blocks new page moves for a
 * second after each one. Slow drags only nudge the grid, and it snaps back on release unless a
 * page move happened.
 */
using UnityEngine;

public class MenuSlide : MonoBehaviour {
	public static bool isScrolling=false;
	public GameObject levelsParentGO;
	public ButtonScript rightArrowBS;
	public ButtonScript leftArrowBS;
	public Camera ssCamera;
	private float amountScrolled;
	private bool resetTouch;
	private bool isScrolingWithTouch;
	private bool wasScrolled;
	private Vector3 currentMenuPos;
	private bool isTouch;

	private Vector3 MouseDownPos;
	private Vector3 MouseUpPos;
	private long lastTouchTicks;
	private int currentScreen ;
	private float worldWidth = 50f;
	private float xDiff = 900f;

	
	// Use this for initialization
	void Start () {
		rightArrowBS.TouchUpInside += delegate(GameObject go) {
			ScrollLeft();
		};
		leftArrowBS.TouchUpInside += delegate(GameObject go) {
			ScrollRight();
		};
		
		currentMenuPos = levelsParentGO.transform.localPosition;	
		
		// Pages lie at x = -240 - 900k. For x = -240, (-240 - 450) / 900 = -0.77, which truncates
		// to 0; x = -1140 gives -1, down to -3 for x = -2940.
		int screen = (int)((levelsParentGO.transform.localPosition.x-xDiff/2) / xDiff);	
		currentScreen = screen;
		if (screen == 0) {
			leftArrowBS.gameObject.GetComponent<Renderer>().enabled = false;	
		}
	}
	
	// Update is called once per frame
	void Update () {
		

		
		if(Input.GetMouseButtonUp(0))
		{
			amountScrolled = 0;
			resetTouch = true;
			if(isScrolingWithTouch){
					if(!wasScrolled){
						iTween.MoveTo(levelsParentGO, iTween.Hash("position", currentMenuPos, "islocal",true ));
					}
				wasScrolled = false;	
				isScrolingWithTouch=false;
			}
			isTouch=false;
		}
		
		if(Input.GetMouseButton(0))
		{
				
			// While the button is held, frames alternate between recording a start point and
			// measuring the drag from it, so each sample spans about one frame.
			if(!isTouch){	
				isTouch=true;	
				MouseDownPos = ssCamera.ScreenToWorldPoint(Input.mousePosition);
				
				lastTouchTicks = System.DateTime.Now.Ticks;
			} else
			if(isTouch){
				isTouch = false;

				float diff =  MouseDownPos.x - ssCamera.ScreenToWorldPoint(Input.mousePosition).x;
	
				amountScrolled+=diff;

				// A drag adding up to more than 35 world units (0.7 of worldWidth) turns the page,
				// provided that direction's arrow is active.
				if(amountScrolled > worldWidth*0.7f && rightArrowBS.gameObject.active && !isScrolling){
					
					 wasScrolled = true;
					ScrollLeft();
		
					Invoke("afterScrolling", 2f);
				}
				else if(amountScrolled < (-1)*(worldWidth*0.7f) && leftArrowBS.gameObject.active && !isScrolling){
					 wasScrolled = true;
					ScrollRight();					
					
					Invoke("afterScrolling", 2f);
			
				}
				
				
				long ticksDiff = System.DateTime.Now.Ticks - lastTouchTicks;
				// DateTime ticks are 100 ns, so a diff of 30 units over 160000 ticks (about 16 ms)
				// gives 30 * 20000 / 160000 = 3.75, which is over the flick threshold of 3.
				float speed = diff*1000*20/ticksDiff;

				float mainThreshold = 3f;
				if(speed >mainThreshold && rightArrowBS.gameObject.active && !isScrolling){
					wasScrolled = true;
					ScrollLeft();
			
					Invoke("afterScrolling", 2f);
				}
				else if(speed < -mainThreshold  && leftArrowBS.gameObject.active && !isScrolling){
					wasScrolled = true;
					ScrollRight();
					
					Invoke("afterScrolling", 2f);
				}
				else if(speed < mainThreshold && speed > -mainThreshold && !isScrolling){
					// Slow drags move the grid by 2.5 times the sample distance. The first sample
					// after a release is skipped, because resetTouch is still set.
					if(diff>0  && !resetTouch && rightArrowBS.gameObject.active){
							
						iTween.MoveBy(levelsParentGO, new Vector3(-diff*2.5f,0,0), 0.2f);
						isScrolingWithTouch = true;
					} else if(diff<0 && !resetTouch && leftArrowBS.gameObject.active){
							
						iTween.MoveBy(levelsParentGO, new Vector3(-diff*2.5f,0,0), 0.2f);
						isScrolingWithTouch = true;
					}
				}
				
				resetTouch = false;
			}
		}

	}
	
	/// <summary>
	/// Moves to the page one index higher, stopping at page 0. Arriving at 0 from -1 fades out and
	/// deactivates the left arrow, and leaving -3 brings the right arrow back.
	/// </summary>
	void ScrollRight(){
		Debug.Log("right");
		int screen = (int)((levelsParentGO.transform.localPosition.x-xDiff/2) / xDiff);	
		currentScreen = screen;
		if (screen == -1) {
			iTween.FadeTo(leftArrowBS.gameObject, 0, 1f);

			leftArrowBS.gameObject.SetActiveRecursively(false);
		}
		
		if (screen == 0) {
			return;
		}
		
		currentMenuPos = new Vector3(-240+(screen+1)*xDiff, levelsParentGO.transform.localPosition.y,levelsParentGO.transform.localPosition.z );	
		
		iTween.MoveTo(levelsParentGO, iTween.Hash("position",currentMenuPos, "islocal",true, "time",1 ));
		
		
		amountScrolled = 0;
		isScrolling = true;
		Invoke("stopScroling",1f);
		if(screen == -3){
			if(!rightArrowBS.gameObject.active){
				rightArrowBS.gameObject.SetActiveRecursively(true);
			}
			iTween.FadeTo(rightArrowBS.gameObject, 1, 1f);
		}	
	}
	
	/// <summary>
	/// Mirror of ScrollRight toward page -3: from -2 the right arrow is hidden, and leaving 0
	/// re-enables the left arrow's renderer that Start turned off.
	/// </summary>
	void ScrollLeft(){
		Debug.Log("left");
		int screen = (int)((levelsParentGO.transform.localPosition.x-xDiff/2) / xDiff);	
		currentScreen = screen;
		if (screen == -2) {		
			iTween.FadeTo(rightArrowBS.gameObject, 0, 1f);
			rightArrowBS.gameObject.SetActiveRecursively(false);
		}
		
		if (screen == -3) {
			return;
		}
		
		currentMenuPos = new Vector3(-240+(screen-1)*xDiff, levelsParentGO.transform.localPosition.y,levelsParentGO.transform.localPosition.z);	

		iTween.MoveTo(levelsParentGO, iTween.Hash("position",currentMenuPos, "islocal",true, "time",1 ));
		
		amountScrolled = 0;
		isScrolling = true;
		Invoke("stopScroling",1f);
		if(screen == 0){
			if(!leftArrowBS.gameObject.active){
				leftArrowBS.gameObject.SetActiveRecursively(true);
			}
			leftArrowBS.gameObject.GetComponent<Renderer>().enabled = true;
			iTween.FadeTo(leftArrowBS.gameObject, 1, 1f);
		}
		
	}
	
	
	void afterScrolling(){
		wasScrolled= false;
	}
	
	void stopScroling(){
		isScrolling=false;	
	}
	
	
}
