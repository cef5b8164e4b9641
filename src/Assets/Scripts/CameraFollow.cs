using UnityEngine;
using System;
using InControl;
using System.Collections;
using DG.Tweening;
using System.Linq;
using System.Collections.Generic;
using MimeDex.Extensions;

/// <summary>
/// Follows a subject with a dead zone and smoothing, and keeps the view inside MapSize. Camera
/// distance (z) and subject offset can be changed by distance areas, by scripted MoveAll tweens, or
/// directly.
/// </summary>
[RequireComponent (typeof(Camera))]
public class CameraFollow : Singleton<CameraFollow> {
	[Tooltip("Automatically assigns the subject to the player if none is set")]
	public bool AutoAssignOnMissing = true;

	#region SUBJECT SETTINGS
	[Header("Subject settings")]

	[Tooltip ("Distance in the x axis the subject can move before the camera follows.")]
	public float xMargin = 1f;

	[Tooltip ("Distance in the y axis the subject can move before the camera follows.")]
	public float yMargin = 1f;

	[Tooltip ("How smoothly the camera catches up with it's subject movement in the x axis.")]
	public float xSmooth = 4f;

	[Tooltip ("How smoothly the camera catches up with it's subject movement in the y axis.")]
	public float ySmooth = 4f;

	public Transform subject;

	public Vector3 SubjectOffset;

	// see CameraDistanceParams.SkipAnimation
	public Vector3 SubjectCurrentOffset{
		get;
		set;
	}

	/// <summary>
	/// The point the camera aims at, including the animated offset. Returns zero when there is no
	/// subject, so margin checks never dereference null.
	/// </summary>
	public Vector3 SubjectPosition{
		get {
			if (subject == null) {
				return Vector3.zero;
			}
			return subject.position + SubjectCurrentOffset;
		}
	}

	#endregion

	#region MAP SIZE SETTINGS
	[Header("Camera settings")]

	[DraggablePoint]
	[SerializeField]
	protected Rect MapSize;

	private float originalInitialDistance;
	public float OriginalDistance {
		get {
			return originalInitialDistance;
		}
	}
    public float InitialDistance = -10f;
	#endregion
	[ActionButton("Debug values")]
	public string DebugValues;
	private bool remoteControl = false;
	private Camera cameraComponent;

	private List<Tweener> moveCameraTweeners = new List<Tweener>(2);

	#region Stop movements

	private readonly TaggableTweens taggedTweens = new TaggableTweens();

	#endregion

	public Vector3 Position{
		get{ return transform.position; }
		// Only x and y come from value. ClampPosition keeps the current z and clamps x/y to the
		// map, so every write through here stays in bounds.
		set{ transform.position = this.ClampPosition(value.x,value.y); }
	}

	void Start () {

		originalMapSize = MapSize;
		originalInitialDistance = InitialDistance;

		cameraComponent = GetComponent<Camera>();
		remoteControl = false;
		SubjectCurrentOffset = SubjectOffset;
		// The reference offset is taken before the cameraOffset teleport parameter is applied.
		// Leaving all distance areas therefore returns to SubjectOffset, not the teleported
		// offset.
		referenceSubjectCurrentOffset = SubjectOffset;
        if (TeleportManager.HasParam("cameraZ"))
        {
            InitialDistance = TeleportManager.Param<float>("cameraZ");
        }
        if (TeleportManager.HasParam("cameraOffset"))
        {
            SubjectCurrentOffset = TeleportManager.Param<Vector3>("cameraOffset");
        }
        // A freeCamera teleport parameter suppresses auto-assigning the player, leaving the camera
        // static.
        if (subject == null && AutoAssignOnMissing && !TeleportManager.Param<bool>("freeCamera")) {
			subject = Globals.PlayerSprite.transform;
		}
		if (subject != null) {
			// z must be set before RefreshMapSizeCache, because the projected rectangles depend on
			// the camera's current distance.
			transform.position = new Vector3 (this.SubjectPosition.x, this.SubjectPosition.y, InitialDistance);
			RefreshMapSizeCache();
			TrackSubject ();
		} else {
			transform.position = new Vector3 (transform.position.x, transform.position.y, InitialDistance);
			RefreshMapSizeCache();
		}
	}
		
	public IEnumerator SetSubject(GameObject subject, float time = 1,Ease ease=Ease.InOutQuad) {
		// Clearing the subject stops FixedUpdate/LateUpdate tracking while the transition tween
		// owns the position.
		this.subject = null;
		var state = 0f;
		var initialPosition = transform.position;
		yield return DOTween.To(
			() => state,
			(to) => {
				// The destination is recomputed every step, so a moving target is still reached
				// exactly when the tween ends.
				Vector3 destination = subject.transform.position + SubjectCurrentOffset;
				destination = ClampPosition(destination.x, destination.y);
				Vector2 value = Vector2.Lerp(initialPosition, destination, to);
				transform.position =new Vector3(value.x,value.y,transform.position.z);
				state = to;
			},
			1, time).SetEase(ease).WaitForCompletion();
		// Tracking resumes only after the tween completes. If the coroutine is stopped early,
		// subject stays null.
		this.subject = subject.transform;
	}

	public void ResetSubject() {
		this.subject = null;
	}

	private bool CheckXMargin() {
		return (Mathf.Abs (transform.position.x - this.SubjectPosition.x) > xMargin);
	}

	private bool CheckYMargin() {
		return (Mathf.Abs (transform.position.y - this.SubjectPosition.y) > yMargin);
	}

	void FixedUpdate () {
		if (this.subject != null) {
			// remoteControl set by GetControl pauses tracking in both update loops until
			// ResetControl.
			if (remoteControl) {
				return;
			}
			TrackSubject ();
		}
	}

	void LateUpdate() {
		if (remoteControl) {
			return;
		}
		if (subject != null) {
			TrackSubject ();
		}
	}

	/// <summary>
	/// Each axis is handled independently. An axis inside its margin keeps its current value, and
	/// the other axis is still lerped toward SubjectPosition.
	/// </summary>
	private void TrackSubject() {
		float targetX = transform.position.x;
		float targetY = transform.position.y;

		if (CheckXMargin ()) {
			targetX = Mathf.Lerp (transform.position.x, this.SubjectPosition.x, xSmooth * Time.deltaTime);
		}

		if (CheckYMargin ()) {
			targetY = Mathf.Lerp (transform.position.y, this.SubjectPosition.y, ySmooth * Time.deltaTime);
		}
		this.Position = new Vector2 (targetX, targetY); 

	}

	private void ClearTweens () {
		// These are the distance-area tweens. Killing them prevents two offset/z animations from
		// fighting.
		this.moveCameraTweeners.ForEach(e => e.Kill());
		this.moveCameraTweeners.Clear();
	}

	public bool IsDistanceAreaChanging {
		get {
			return this.moveCameraTweeners.Any(e => e.IsActive());
		}
	}

	protected void OnEnterDistanceArea (CameraDistanceParams parameters) {
		cameraDistanceParams.Add(parameters);
		// The relative case adds to SubjectOffset's x/y only. The resulting Vector2 becomes a
		// Vector3 with z 0.
		var offset = parameters.OffsetRelative ? ((Vector2)SubjectOffset) + parameters.Offset : parameters.Offset;
		if (parameters.SkipAnimation) {
			this.SubjectCurrentOffset = offset;
			var position = transform.position;
			position.z = parameters.Distance;
			transform.position = position;
			this.RefreshMapSizeCache();
			return;
		}
		this.MoveCameraDistance(parameters.Distance,offset,parameters);
	}

	protected void OnExitDistanceArea (CameraDistanceParams parameters) {
		// Exits for areas never entered, or already removed, are ignored.
		if (!cameraDistanceParams.Remove(parameters)) {
			return;
		}
		if (cameraDistanceParams.Count > 0) {
			if (taggedTweens.Count("z") > 0) {
				Debug.LogError("OnExitDistanceArea() is conflicting with MoveAll()");
			}
			// Another area is still active, so its settings are reapplied; re-adding it to the set
			// has no effect.
			OnEnterDistanceArea(cameraDistanceParams.Last());
		} else {
			if (taggedTweens.Count("z") > 0) {
				Debug.LogWarningFormat("Skipped OnExitDistanceArea({0}) since MoveAll is running",InitialDistance);
				return;
			}
			// With no areas left, it returns to InitialDistance and the reference offset, which
			// MoveAll and StopMove may have changed.
			MoveCameraDistance(InitialDistance, referenceSubjectCurrentOffset, parameters);
		}
	}

	private void MoveCameraDistance (float zValue, Vector2 offset, CameraDistanceParams parameters) {
		this.ClearTweens();
		this.moveCameraTweeners.Add(this.DOMoveSubjectCurrentOffset(offset, parameters.Time).SetEase(parameters.Easing));
		var t = transform.DOMoveZ(zValue, parameters.Time).SetEase(parameters.Easing);
		// The perspective map bounds depend on z, so they are recomputed on every zoom step.
		t.onUpdate += delegate {
	        RefreshMapSizeCache();
		};
		this.moveCameraTweeners.Add(t);
	}

	private Tweener DOMoveSubjectCurrentOffset (Vector2 destination, float time) {
		return DOTween.To(
			() => (Vector2)this.SubjectCurrentOffset,
			(to) => this.SubjectCurrentOffset = to,
			destination, time);
	}

	private Vector3 ClampPosition (float targetX, float targetY) {
		var position = transform.position;
		var target = new Vector3(targetX, targetY, position.z);
		// Perspective cameras use the shrunken MapSizeOnCamera so the z=0 projection, not the near
		// plane, stays inside MapSize.
		var mapSize = cameraComponent.orthographic ? MapSize : MapSizeOnCamera;
		// the target. here's the magic:
		// we only change the camera target max or min if the new value is still bigger (smaller for the min)
		// of if the current value is even bigger (smaller).
		// thus, we only prohibit any changes to the min/max if its actively increased beyond.
		// if its already beyond we let it overshoot further
		// this allows small diversions from a developing / maintainer perspective (think cut-scene cameras)
		// but safety if aligned with the overall camera settings
		// INFO: when working on a cutscene or if the camera is off, just make sure your mapSize is big enough
		target.x = Mathf.Clamp(target.x, Mathf.Min(mapSize.xMin + CameraRect.width / 2, mapSize.center.x), Mathf.Max(mapSize.xMax - CameraRect.width / 2, mapSize.center.x));
		// For example, with a map from x 0 to 10 and a view 4 wide, x clamps to [2, 8]. With a
		// view 12 wide, min(6, 5) and max(4, 5) both give 5, so x is pinned to the map centre.
		target.y = Mathf.Clamp(target.y, Mathf.Min(mapSize.yMin + CameraRect.height / 2, mapSize.center.y), Mathf.Max(mapSize.yMax - CameraRect.height / 2, mapSize.center.y));
		return target;
	}

	public void GetControl()
	{
		this.remoteControl = true;
	}

	/// <summary>
	/// Tweens are tagged by MoveAll with their parameter keys. Stopping anything that moves z makes
	/// the current z the new rest distance, so later area exits return there.
	/// </summary>
	public void StopMove(IEnumerable<string> tags = null)
	{
		if (tags != null)
		{
			taggedTweens.Destroy(tags);
			if (tags.Contains("z"))
			{
				this.InitialDistance = transform.position.z;
			}
			return;
		}
		taggedTweens.Destroy();
		this.InitialDistance = transform.position.z;
	}

	public IEnumerator MoveAll (Params data, float time, Ease easing) {
		var hasOffset = data.ContainsKey("offset");
		// Only the "x" key decides whether a position move happens; y is read with Get in any
		// case.
		var hasPosition = data.ContainsKey("x");
		var hasZ = data.ContainsKey("z");
		var x = data.Get<float>("x");
		var y = data.Get<float>("y");
		// Without a "z" key, the current z is used, so the stored end distance equals the start
		// distance.
		var z = hasZ ? data.Get<float>("z") : base.transform.position.z;
		var offset = data.Get<Vector3>("offset");
		var position = new Vector3(x, y, z);
		ClearTweens();
		var state = 0f;
		var initialSubjectCurrentOffset = SubjectCurrentOffset;
		var initialPosition = base.transform.position;
		if (hasPosition) {
			// An explicit position detaches the subject so tracking does not fight the tween.
			this.subject = null;
		}
		var tween = DOTween.To(
			() => state,
			(to) => {
				if (hasOffset) {
					SubjectCurrentOffset = Vector3.Lerp(initialSubjectCurrentOffset, offset, to);
				}
				var p = transform.position;
				if (hasPosition) {
					if (hasZ) {
						p = Vector3.Lerp(initialPosition, position, to);
					} else {
						// The target has z 0, so z is overwritten afterwards to keep the camera's
						// current distance.
						p = Vector3.Lerp(initialPosition, new Vector3(x, y), to);
						p.z = base.transform.position.z;
					}
				} else if (hasZ) {
					// z alone is lerped here; x and y stay wherever tracking or other code puts
					// them.
					p.z = Mathf.Lerp(initialPosition.z, z, to);
				}
				transform.position = p;
				state = to;
			},
			1, time).SetEase(easing);
		tween.onUpdate += delegate {
	        RefreshMapSizeCache();
		};
		// Tagging with the data keys lets StopMove cancel this tween by "x", "z", "offset" or
		// similar.
		taggedTweens.Add(tween, data.Keys);
		yield return tween.WaitForCompletion();
		taggedTweens.Destroy(tween);
		if (hasPosition|hasZ) {
			// The final values become the new baseline that OnExitDistanceArea restores.
			InitialDistance = position.z;
		}
		if (hasOffset) {
			referenceSubjectCurrentOffset = SubjectCurrentOffset;
		}
        RefreshMapSizeCache();
	}

	[Obsolete("Use MoveAll")]
	public IEnumerator MoveZTo(float position, float time, Ease easing) {
		ClearTweens();
		Tweener tween = transform.DOMoveZ(position, time).SetEase(easing);
		tween.onUpdate += delegate {
	        RefreshMapSizeCache();
		};
		taggedTweens.Add(tween, "z");
		yield return tween.WaitForCompletion();
		taggedTweens.Destroy(tween);
		InitialDistance = position;
        RefreshMapSizeCache();
	}

	[Obsolete("Use MoveAll")]
	public IEnumerator MoveTo(Vector3 position, float time, Ease easing) {
		this.subject = null;
		ClearTweens();
		Tweener tween = transform.DOMove(position, time).SetEase(easing);
		// Unlike MoveAll, the map cache is refreshed only after the move ends, not during it.
		taggedTweens.Add(tween, "x", "y", "z");
		yield return tween.WaitForCompletion();
		taggedTweens.Destroy(tween);
		InitialDistance = position.z;
		RefreshMapSizeCache();
	}

	public IEnumerator SetSize (Rect size, float waitTime = 0.5f) {
		// MapSize changes take effect for perspective cameras only after RefreshMapSizeCache
		// rebuilds MapSizeOnCamera.
		MapSize = size;
		RefreshMapSizeCache();
		if (waitTime > 0) {
			yield return new WaitForSeconds(waitTime);
		}
	}

	public void ResetDistance () {
		// This only changes the stored rest distance; the camera does not move until something
		// uses InitialDistance.
		InitialDistance = OriginalDistance;
	}

	public IEnumerator ResetSize (float waitTime = 0.5f) {
		MapSize = originalMapSize;
		RefreshMapSizeCache();
		if (waitTime > 0) {
			yield return new WaitForSeconds(waitTime);
		}
	}

	public void ResetControl() {
		remoteControl = false;
	}
	#region Shake
	public IEnumerator Shake(float seconds)
	{
		// Shake tweens the transform directly and is not tagged, so StopMove cannot cancel it.
		var tween = transform.DOShakePosition (seconds,Vector3.left*0.5f);
		yield return tween.WaitForCompletion ();
	}
	#endregion

	#region Map size logic

	private const float WIDESCREEN_RATIO = 1.777424f;

	private void OnDrawGizmosSelected() {
		if (!Application.isPlaying) {
			// In the editor, the preview is snapped to InitialDistance so the gizmos show the
			// starting view.
			transform.position = new Vector3 (transform.position.x, transform.position.y, InitialDistance);
		}
		cameraComponent = GetComponent<Camera> ();
		RefreshMapSizeCache ();
		Gizmos.color = Color.cyan;
		var cameraRect = CameraRect;
		var mapsize = cameraComponent.orthographic ? MapSize : MapSizeOnCamera;
		GizmosUtils.DrawLinked3DRects (cameraRect, GetProjectionAtDistance (0), transform.position.z);
		Gizmos.color = Color.yellow;
		GizmosUtils.DrawRect(mapsize,transform.position.z);
	}

	/// <summary>
	/// The viewport corner rays start on the camera's near clip plane, so this is the visible
	/// rectangle at that plane.
	/// </summary>
	public static Rect GetCameraSize (Camera cameraComponent) {
		var bottomLeft = cameraComponent.ViewportPointToRay (new Vector3 (0, 0, 0));
		var topRight = cameraComponent.ViewportPointToRay (new Vector3 (1, 1, 0));
		return new Rect () {
			min = bottomLeft.origin,
			max = topRight.origin
		};
	}
	public Rect CameraRect {
		get {
			return GetCameraSize(cameraComponent);
		}
	}

	// the size in which the camera can move around to not leave the playground, regarding model zoom
	private Rect MapSizeOnCamera { get; set; }

	/// <summary>
	/// Example: the z=0 projection is 20 wide, the near rect is 0.2 wide, and the map spans 0 to
	/// 40. reduce is 19.8, so the map becomes 9.9 to 30.1. ClampPosition then adds 0.1, giving a
	/// centre range of 10 to 30. That is exactly half the projection width inside the map.
	/// </summary>
	private void RefreshMapSizeCache () {
		var cameraProjectionRect = GetProjectionAtDistance(0);
		var cameraRect = CameraRect;
		var reduce = cameraProjectionRect.size - cameraRect.size;
		MapSizeOnCamera = new Rect(MapSize.position + reduce/2, MapSize.size - reduce);
	}

	public static Rect GetCameraProjectionAtDistance (Camera cameraComponent, float z) {
		var bottomLeft = cameraComponent.ViewportPointToRay (new Vector3 (0, 0, 0));
		var topRight = cameraComponent.ViewportPointToRay (new Vector3 (1, 1, 0));
		return new Rect () {
			min = GetPointAtHeight(bottomLeft,z),
			max = GetPointAtHeight(topRight,z)
		};
	}

	private Rect GetProjectionAtDistance (float z) {
		return GetCameraProjectionAtDistance(cameraComponent, z);
	}

    private Vector3 referenceSubjectCurrentOffset;

	public static Vector3 GetPointAtHeight(Ray ray, float height) {
		// Ray/plane intersection at z = height. For example, an origin at z -10, a direction z of
		// 1 and height 0 give a travel of 10 along the ray.
		return ray.origin + (((ray.origin.z - height) / -ray.direction.z) * ray.direction);
	}

    /// <summary>
    /// Active distance areas. A set, so entering the same area twice is recorded once.
    /// </summary>
    private readonly HashSet<CameraDistanceParams> cameraDistanceParams = new HashSet<CameraDistanceParams>();
    private Rect originalMapSize;
	#endregion
}
