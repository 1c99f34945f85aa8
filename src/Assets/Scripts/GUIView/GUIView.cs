/*
 * Lays out one GUITexture in a point-based coordinate space relative to a parent view, then
 * converts the result to screen pixels through the GUIViewCore singleton and writes it to the
 * texture's pixelInset. The final position adds three parts: the local position, an anchor offset
 * from the parent's half-size and absolute position, and an alignment offset from this view's own
 * half-size. Parents must be computed before children, because children read the parent's layer,
 * half-size and absolute position. In the editor, or when not playing, ReCalculate runs the whole
 * subtree at once. In a playing build it only marks views as pending, and each view's Update
 * finishes the work. Mirroring swaps Left and Right for anchor and alignment and negates the local
 * X position.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GUIView : MonoBehaviour, GUIViewBase
{
	/// <summary>
	/// Pending-recalculation flag. ReCalculate sets it in playing builds, Update checks it, and
	/// ProcessRecalculation clears it.
	/// </summary>
	private bool m_recalculating = false;

	[SerializeField] private float m_layerAboveParent = 0;
	[SerializeField] private Vector2 m_sizeInPoints = Vector2.one;
	[SerializeField] private float m_scale = 1;

	[SerializeField] private Vector2 m_localPositionInPoints = Vector2.zero;

	[SerializeField] private GUIViewAnchor m_anchor = new GUIViewAnchor(GUIViewAnchorX.Center,GUIViewAnchorY.Middle) ;
	[SerializeField] private GUIViewAnchor m_alignment = new GUIViewAnchor(GUIViewAnchorX.Center , GUIViewAnchorY.Middle);

	[SerializeField] private bool m_scaleXWithScreenWidth = false;
	[SerializeField] private bool m_scaleYWithScreenWidth = false;

	private float m_finalLayer = 0;

	private bool m_toggle = true;

	private UnityEngine.GUITexture m_viewGuiTexture;

	/// <summary>
	/// Absolute point-space position from the last recalculation. Child views read it through
	/// PositionInPointsSpaceAbsolute.
	/// </summary>
	private Vector2 m_postionInPoints = Vector2.zero;
	private Vector2 m_midAnchor = Vector2.zero;

	private bool m_showDebug = false;
	
	private static readonly Rect m_defaultTextureRect = new Rect (0, 0, 1, 1);

	private bool m_recalculatesViewInformation = true;

	[SerializeField] protected bool m_mirrorable = false;

	/// <summary>
	/// Mirrored copies of anchor, alignment and local position. Each is built lazily on first
	/// mirrored read and dropped when its source value is set.
	/// </summary>
	private GUIViewAnchor m_mirrorAnchor;
	private GUIViewAnchor m_mirrorAlignment;
	private Vector2 m_mirroredLocalPosition = Vector2.zero;
	private bool m_hasSetMirroredPos = false;

	public Vector2 LocalPositionInPointSpace {
		get {
			if(!IsMirrored)
			{return m_localPositionInPoints;}

			// Builds the cache once by negating X, so (30, 10) becomes (-30, 10). The setter
			// clears the flag, so the next read rebuilds it.
			if(!m_hasSetMirroredPos)
			{
				m_mirroredLocalPosition = m_localPositionInPoints;
				m_mirroredLocalPosition.x *= -1.0f;
				m_hasSetMirroredPos = true;
			}
			return m_mirroredLocalPosition;
		}
		set {
			m_hasSetMirroredPos = false;
			m_localPositionInPoints = value;
		}
	}

	public Vector2 PositionInPointsSpaceAbsolute {
		get {
			return m_postionInPoints;
		}
	}

	public Vector2 PositionInPointsSpace {
		get {
			// Removes the alignment offset, giving the point the anchor and local position lead to
			// before alignment is applied.
			return m_postionInPoints - LocalAlignmentPositionInPointSpace;
		}
	}


	public Vector2 SizeInPointSpace {
		get {
			// Scale is applied on read. The setter stores the unscaled size and does not trigger a
			// recalculation.
			Vector2 trueSizeInPointSpace = m_sizeInPoints * Scale;
			return trueSizeInPointSpace;
		}
		set {
			m_sizeInPoints = value;
		}
	}

	public Vector2 MidAnchorPoint {
		get {
			return m_midAnchor;
		}protected set {
			m_midAnchor = value;
		}
	}

	public GUIViewAnchor Anchor {
		get {
			if(!IsMirrored)
			{return m_anchor;}

			// Only Left and Right are swapped. Any other horizontal value is copied as is.
			if(m_mirrorAnchor == null)
			{
				m_mirrorAnchor = new GUIViewAnchor(m_anchor.Horizontal,m_anchor.Vertical);
				if(m_mirrorAnchor.Horizontal == GUIViewAnchorX.Left)
				{	m_mirrorAnchor.Horizontal = GUIViewAnchorX.Right;	}
				else if(m_mirrorAnchor.Horizontal == GUIViewAnchorX.Right)
				{	m_mirrorAnchor.Horizontal = GUIViewAnchorX.Left;	}
			}
			return m_mirrorAnchor;
		}
		set {
			// Only a differing value clears the mirror cache and triggers a recalculation.
			if(m_anchor != value)
			{
				m_anchor = value;
				m_mirrorAnchor = null;
				ReCalculate ();
			}

		}
	}

	public GUIViewAnchor Alignment {
		get {
			if(!IsMirrored)
			{return m_alignment;}

			if(m_mirrorAlignment == null)
			{
				m_mirrorAlignment = new GUIViewAnchor(m_alignment.Horizontal, m_alignment.Vertical);
				if(m_mirrorAlignment.Horizontal == GUIViewAnchorX.Left)
				{	m_mirrorAlignment.Horizontal = GUIViewAnchorX.Right;	}
				else if(m_mirrorAlignment.Horizontal == GUIViewAnchorX.Right)
				{	m_mirrorAlignment.Horizontal = GUIViewAnchorX.Left;	}
			}
			return m_mirrorAlignment;
		}
		set {
			if(m_alignment != value)
			{
				m_alignment = value;
				m_mirrorAlignment = null;
				ReCalculate ();
			}
		}
	}

	public float Scale {
		get {
			return m_scale;
		}set {
			m_scale = value;
		}
	}

	public float FinalLayer {
		get {
			return m_finalLayer;
		}protected set {
			m_finalLayer = value;
		}
	}

	/// <summary>
	/// Returns the GUIViewBase on the direct parent. If that parent also holds a GUIViewController
	/// and has its own parent, the grandparent's GUIViewBase is returned instead, which may be
	/// null. Returns null when the direct parent has no GUIViewBase.
	/// </summary>
	public  virtual GUIViewBase Parent {
		get {
			if(transform.parent != null)
			{
				GUIViewBase balls= transform.parent.GetComponent(typeof(GUIViewBase)) as GUIViewBase;
				if(balls != null)
				{
					//Check if parent has view controller that has a gui view with base...
					GUIViewController view  = transform.parent.GetComponent(typeof(GUIViewController)) as GUIViewController;
					if(view != null)
					{
						if(view.transform.parent != null)
						{
								balls = view.transform.parent.GetComponent(typeof(GUIViewBase)) as GUIViewBase;
						}
					}
				return balls;
				}
			}
			return null;
		}set {
			// Unsupported parent types log an error and keep the current transform parent. The
			// recalculation below still runs in every case.
			if(value == null)
			{
				transform.parent = null;
			}
			else if(value is GUIView)
			{
				transform.parent = ((GUIView)value).gameObject.transform;
			}
			else if(value is GUIViewCore)
			{
				transform.parent = ((GUIViewCore)value).gameObject.transform;
			}
			else
			{
				Debug.LogError("Invalid parent");
			}
			ReCalculate ();
		}
	}

	/// <summary>
	/// Only changes anything in the editor. Outside it, the setter is ignored.
	/// </summary>
	public bool ShowDebug {get {return m_showDebug;} set {if(Application.isEditor){ m_showDebug = value; if(m_showDebug){  ViewGuiTexture.enabled = true; ViewGuiTexture.texture = DebugTexture;ViewGuiTexture.color = DebugColor;}else{RemoveDebugTexture();ViewGuiTexture.color = DefaultColor;}}}}
	/// <summary>
	/// Enables the texture, stores the flag, and then cascades through ProcessToggle to the direct
	/// children.
	/// </summary>
	public bool Toggle {get {return m_toggle;} set {ViewGuiTexture.enabled = m_toggle = value;ProcessToggle();}}
	public GUITexture ViewGuiTexture{ get {
			if(m_viewGuiTexture == null)
			{
				m_viewGuiTexture = gameObject.GetComponent<GUITexture>();
				// A GUITexture added here starts with the unit DefaultTextureRect as its
				// pixelInset, until ProcessRecalculation replaces it.
				if(m_viewGuiTexture == null)
				{
					m_viewGuiTexture = gameObject.AddComponent<GUITexture>();
					m_viewGuiTexture.pixelInset = DefaultTextureRect;
				}
			}
			return m_viewGuiTexture;
		}}

	public float LayerAboveParent {get {return m_layerAboveParent;} set {m_layerAboveParent = value;}}




	public bool ContainsPoint(Vector2 point)
	{
		// A view that is inactive in the hierarchy never reports a hit, even if its texture rect
		// covers the point.
		if(!gameObject.activeInHierarchy)
		{return false; }
		return ViewGuiTexture.GetScreenRect().Contains(point);
	}

	public void ReCalculate()
	{	
		// In a playing build, the guard stops a view that is already pending from propagating
		// again. Children are marked through ReCalculate, so every view recomputes in its own
		// Update.
		if(!Application.isEditor && Application.isPlaying)
		{
			if(!Recalculating)
			{
				Recalculating = true;
				UpdateChildren(false);
			}
		}
		else
		{		
			RunRecalculate ();
		}
	}

	protected virtual void SetAdditionalSettings()
	{}
	protected virtual void SetAdditionalSettingsPostChildren()
	{}
	public void RunRecalculate()
	{
		// Handles this view before its children, because the children's anchor offsets read this
		// view's results.
		ProcessRecalculation();
		UpdateChildren(true);
	}

	private void ProcessRecalculation()
	{
		if(RecalculatesViewInformation)
		{
			// With no parent, this returns before the hooks run and before the pending flag is
			// cleared.
			if(Parent == null)
			{return;}

			
			m_finalLayer = Parent.FinalLayer + LayerAboveParent;
			// The combined layer is stored as local Z, which sets the drawing order among GUI
			// textures.
			transform.localPosition = Vector3.forward * m_finalLayer;
			
			MidAnchorPoint = SizeInPointSpace * 0.5f ;
			// The alignment term works out to -MidAnchorPoint times the alignment value. For a
			// half-width of 40, an alignment value of 1 gives -40 and a value of 0 gives 0.
			m_postionInPoints = LocalPositionInPointSpace + LocalAnchorPositionInPointSpace + LocalAlignmentPositionInPointSpace; 
			
			Vector2 positionInScreenSpace = MonoSingleton<GUIViewCore>.Instance.GetPositionInScreenSpace (m_postionInPoints);
			
			Vector2 massInScreenSpace  = MonoSingleton<GUIViewCore>.Instance.GetSizeInScreenSpace (SizeInPointSpace,false);
			
			if(ScaleXWithScreenWidth || m_scaleYWithScreenWidth)
			{
				// The X zoom is used by default. Y zoom is used when only the Y flag is set, or
				// when both flags are set and X zoom is below 1. For example, with both flags and
				// a zoom of (0.8, 1.2), the factor is 1.2. The half-size is scaled too, so
				// children anchor against the scaled size, while this view's position is not
				// scaled.
				float axisScaleValueToUse = MonoSingleton<GUIViewCore>.Instance.ZoomScale.x;
				if( (ScaleXWithScreenWidth && ScaleYWithScreenWidth && axisScaleValueToUse < 1.0f) || (!ScaleXWithScreenWidth && ScaleYWithScreenWidth) )
				{axisScaleValueToUse = MonoSingleton<GUIViewCore>.Instance.ZoomScale.y;}
				massInScreenSpace *= axisScaleValueToUse;
				MidAnchorPoint *= axisScaleValueToUse;
			}

			ViewGuiTexture.pixelInset = new Rect(positionInScreenSpace.x,positionInScreenSpace.y,massInScreenSpace.x,massInScreenSpace.y);
		}
		SetAdditionalSettings();

		SetAdditionalSettingsPostChildren();
		Recalculating = false;
	}

	bool Recalculating {
		get {
			return m_recalculating;
		}
		set {
			m_recalculating = value;
		}
	}

	public bool RecalculatesViewInformation {
		get {
			return m_recalculatesViewInformation;
		}set {
			m_recalculatesViewInformation = value;
		}
	}

	protected Vector2 LocalAnchorPositionInPointSpace {get{
			// Requires a non-null Parent. The cast anchor values multiply the parent's half-size,
			// so a horizontal value of 1 with a parent half-width of 100 shifts X by 100.
			Vector2 anchorOffset = new Vector2(Parent.MidAnchorPoint.x * (int)Anchor.Horizontal , Parent.MidAnchorPoint.y * (int)Anchor.Vertical);
			return anchorOffset + Parent.PositionInPointsSpaceAbsolute;
		}}

	protected Vector2 LocalAlignmentPositionInPointSpace {get{
			float posX = MidAnchorPoint.x + ((-MidAnchorPoint.x) * (1f + (int)Alignment.Horizontal));
			float posY = MidAnchorPoint.y + (-MidAnchorPoint.y * (1f + (int)Alignment.Vertical));

			Vector2 position = new Vector2(posX,posY);
			return position;
		}}


	protected virtual Texture DebugTexture{ get {return MonoSingleton<GUIViewCore>.Instance.DebugTexture;}}
	protected static Rect DefaultTextureRect{ get {return m_defaultTextureRect;}}
	protected virtual Color DebugColor{ get {return MonoSingleton<GUIViewCore>.Instance.DebugColor;}}
	public virtual Color DefaultColor{ get {return MonoSingleton<GUIViewCore>.Instance.DefaultColor;}}


	public bool ScaleXWithScreenWidth {
		get {
			return m_scaleXWithScreenWidth;
		}
	}

	public bool ScaleYWithScreenWidth {
		get {
			return m_scaleYWithScreenWidth;
		}
	}

	protected static Vector3 RayInTextureDelta(Rect textureScreenRect, Vector2 pos, Vector2 delta, Vector2 sizeInPointSpace, Camera renderingCamera, Vector3 targetPosition)
	{
		// Returns the world-space displacement between the points that pos and pos - delta map to,
		// both taken at the camera-to-target distance.
		Vector3 start  = RayInTextureEndPoint(textureScreenRect,pos,sizeInPointSpace,renderingCamera,targetPosition);
		Vector3 end  = RayInTextureEndPoint(textureScreenRect,pos-delta,sizeInPointSpace,renderingCamera,targetPosition);
		return start - end;
	}

	protected static Vector3 RayInTextureEndPoint(Rect textureScreenRect, Vector2 pos, Vector2 sizeInPointSpace, Camera renderingCamera, Vector3 targetPosition)
	{
		Ray ray = RayInTexture(textureScreenRect,pos,sizeInPointSpace,renderingCamera); 
		float mag = Vector3.Distance(renderingCamera.transform.position , targetPosition);
		// The point lies at a fixed distance along the ray, so it sits on a sphere around the
		// camera, not on a plane.
		Vector3 newPos = ray.origin + ray.direction * mag;		
		return newPos;
	}

	protected static GameObject RayInTextureHit(Rect textureScreenRect, Vector2 pos, Vector2 sizeInPointSpace,Camera renderingCamera, Vector3 targetPosition, LayerMask mask)
	{
		Ray ray = RayInTexture(textureScreenRect,pos,sizeInPointSpace,renderingCamera); 
		float mag = Vector3.Distance(renderingCamera.transform.position , targetPosition);
		int layerMask = mask.value;
		RaycastHit hit;
		// The ray is limited to the camera-to-target distance and to the mask's layers. It returns
		// the collider's object, or null on a miss.
		if(Physics.Raycast(ray , out hit , mag , layerMask))
		{
			if(hit.collider.gameObject)
			{return hit.collider.gameObject;}
		}		
		return null;
	}

	protected static Ray RayInTexture(Rect textureScreenRect, Vector2 pos, Vector2 sizeInPointSpace,Camera renderingCamera)
	{
		// Normalises pos inside the texture's screen rect and rescales it to sizeInPointSpace. For
		// example, with a rect of (100, 50, 200, 100) and pos (200, 100), the normalised point is
		// (0.5, 0.5), which becomes (320, 240) for a size of (640, 480).
		Vector2 trueTextureCenter = pos - new Vector2(textureScreenRect.x , textureScreenRect.y)  ;
		Vector2 inputPos = new Vector2(trueTextureCenter.x / textureScreenRect.width , trueTextureCenter.y / textureScreenRect.height);
		Vector3 newInputPos = new Vector3(inputPos.x * sizeInPointSpace.x , inputPos.y * sizeInPointSpace.y , 0);
		return renderingCamera.ScreenPointToRay(newInputPos); 
	}

	protected void Start()
	{
		ViewGuiTexture.enabled = Toggle;
	}

	protected virtual void OnEnable ()
	{
		// Zero X and Y scale leaves the texture's size to pixelInset alone, and Z scale is kept at
		// 1.
		transform.localScale = Vector3.forward;
		RunRecalculate();
	}

	protected virtual void Update()
	{
		// Finishes the work deferred by ReCalculate in playing builds.
		if(Recalculating)
			RunRecalculate();
	}	

	protected virtual void RemoveDebugTexture ()
	{
		ViewGuiTexture.texture = null;
		ViewGuiTexture.enabled = false;
	}

	protected void UpdateChildren(bool instant)
	{
		// The search returns the whole subtree, including this view. The parent check below keeps
		// direct children only, and each child then handles its own children.
		GUIView[] children = GetComponentsInChildren<GUIView>();
		for(int  i = 0 ; i < children.Length ; ++i)
		{
			if(children[i].transform.parent == transform)
			{
				if(instant)
				{children[i].RunRecalculate();}
				else
				{children[i].ReCalculate();}
			}
		}
	}
	
	protected virtual void ProcessToggle()
	{
		BasicToggle();
	}
	
	protected void BasicToggle()
	{
		ReCalculate ();
		GUIView[] children = GetComponentsInChildren<GUIView>();
		for(int  i = 0 ; i < children.Length ; ++i)
		{
			if(children[i].transform.parent == transform)
			{
				// Setting Toggle on each child runs that child's ProcessToggle, so the state
				// spreads down the whole tree.
				children[i].Toggle = m_toggle;
				children[i].ReCalculate();
			}
		}
		
	}

	protected virtual void SetAdditionalMirroredValues () {}

	public bool IsMirrored {
		get {
			bool val = true;
			// Requires both the serialized mirrorable flag and the stored horizontal-mirror
			// preference, which is true when that preference is unset. The setter only changes the
			// mirrorable flag and then calls the hook.
			return m_mirrorable && PlayerPrefsX.GetBool("MirrorHorizontal",true) == val;
		}
		set {
			
			m_mirrorable = value;
			SetAdditionalMirroredValues();
		}
	}
}
