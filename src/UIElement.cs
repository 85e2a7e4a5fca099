/*
 * Base for UI panels with a four-state show/hide cycle. Show enters Appearing, or Active without
 * transition. Update promotes Appearing after appearTime, hides an Active element once a positive
 * lifeTime has passed, and deactivates a Disappearing one after disappearTime. Every state change
 * goes through SetState, which calls OnEndState, switches state, restarts the timer and calls
 * OnBeginState. Input arrives through HandleInput, which raycasts from elementCamera.
 */
using UnityEngine;

public class UIElement : MonoBehaviour {
	public enum LayoutState { Inactive, Appearing, Active, Disappearing }
	public LayoutState currentState = LayoutState.Inactive;
	public float appearTime;
	public float disappearTime;
	public Camera elementCamera;

	protected CaS_UILayout uiLayout;
	private float stateTime;
	private float lifeTime;

	void Awake() {
		uiLayout = CaS_UILayout.GetInstance();
	}

	void Update() {
		stateTime += Time.deltaTime;
		if(currentState == LayoutState.Appearing && stateTime >= appearTime) {
			SetState(LayoutState.Active);
		} else if(currentState == LayoutState.Active && lifeTime > 0.0f && stateTime >= lifeTime) {
			Hide();
		} else if(currentState == LayoutState.Disappearing && stateTime >= disappearTime) {
			Deactivate();
		}
		// Runs every frame while the GameObject is active, in any state, so subclasses check
		// IsVisible themselves, as ScoreHub does.
		OnUpdateElement(Time.deltaTime);
	}

	/// <summary>
	/// lifeTime is counted from entering Active; zero or less, the default -1, keeps the element up
	/// until Hide. For example, 3 hides it about 3 seconds after it becomes Active.
	/// </summary>
	public void Show(float lifeTime = -1.0f, bool transition = true) {
		gameObject.SetActive(true);
		this.lifeTime = lifeTime;
		OnShow(lifeTime);
		if(currentState != LayoutState.Active) {
			SetState(transition ? LayoutState.Appearing : LayoutState.Active);
		} else {
			// Showing again while Active restarts the lifetime count instead of replaying the
			// transition.
			stateTime = 0.0f;
		}
	}

	public void Hide(bool immediately = false) {
		// Hiding an inactive element does nothing and does not call OnHide.
		if(currentState == LayoutState.Inactive) { return; }
		OnHide(immediately);
		// With no disappear time the element switches off at once.
		if(immediately || disappearTime <= 0.0f) {
			Deactivate();
		} else {
			SetState(LayoutState.Disappearing);
		}
	}

	void Deactivate() {
		SetState(LayoutState.Inactive);
		gameObject.SetActive(false);
	}

	protected void SetState(LayoutState state) {
		OnEndState(currentState);
		currentState = state;
		stateTime = 0.0f;
		OnBeginState(state);
	}

	public bool IsVisible() {
		return gameObject.activeInHierarchy && currentState != LayoutState.Inactive;
	}

	protected GameObject GetClickObject(Camera camera, Vector2 screenPosition) {
		RaycastHit hit;
		if(camera != null && Physics.Raycast(camera.ScreenPointToRay(screenPosition), out hit)) {
			return hit.collider.gameObject;
		}
		return null;
	}

	public virtual void HandleInput(Vector2 inputPosition) {
		// The hit object is null when there is no camera or nothing is hit; the result of
		// OnProcessInput is dropped here.
		OnProcessInput(inputPosition, GetClickObject(elementCamera, inputPosition));
	}

	public virtual void OnShow(float lifeTime) { }
	public virtual void OnHide(bool immediately) { }
	public virtual bool OnProcessInput(Vector2 inputPosition, GameObject clickObject) { return false; }
	public virtual void OnHandleSpecialInput(CaS_UILayout.SpecialInput input) { }
	public virtual void OnBeginState(LayoutState state) { }
	public virtual void OnEndState(LayoutState state) { }
	public virtual void OnUpdateElement(float deltaTime) { }
}
