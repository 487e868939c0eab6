/*
 * Publishes scene-configured prefabs, the physics engine and shared materials as static fields, so
 * other scripts can reach them without holding a reference. Awake copies the inspector-set
 * instance fields into the statics. particlePoint and the material arrays instead read through a
 * lazily found scene instance, and the arrays are built on first access.
 */
using UnityEngine;

public class Globals : MonoBehaviour {

	private static Globals _instance;
	/// <summary>
	/// Finds the Globals object in the scene once and caches it for later calls.
	/// </summary>
	private static Globals instance
	{
		get
		{
			if (_instance != null)
				return _instance;
			else
			{
				_instance = FindObjectOfType<Globals>();
				return _instance;
			}
		}
	}

	public static float ppFriction = 12;
	public static float ppRadius = 5;
	public static PhysicsEngine engine;
	public static GameObject particlePoint
	{
		get { return instance.particlePointLocal; }
	}
	public static GameObject constraint;
	public static GameObject constraintWithTwoGirders;
	public static GameObject constraintWithEggTimerShape;
	public static GameObject basePoint;
	private static Material[] _constraintMaterials;
	private static Material[] _ropeConstraintMaterials;
	public static Material[] constraintMaterials
	{
		get
		{
			// The first read of either array builds both arrays.
			if (!materialsInitialized)
				instance.InitializeMaterials ();
			return _constraintMaterials;
		}
	}
	public static Material[] ropeConstraintMaterials
	{
		get
		{
			if (!materialsInitialized)
				instance.InitializeMaterials ();
			return _ropeConstraintMaterials;
		}
	}
	private static bool materialsInitialized = false;

	public PhysicsEngine engineLocal;
	public GameObject particlePointLocal;
	public GameObject constraintLocal;
	public GameObject constraintWithTwoGirdersLocal;
	public GameObject constraintWithEggTimerShapeLocal;
	public GameObject basePointLocal;
	public Material colorMaterial;
	private Material ropeColorMaterial;

	/// <summary>
	/// Static fields read before this Awake runs are still unset.
	/// </summary>
	void Awake()
	{
		engine = engineLocal;
		constraint = constraintLocal;
		constraintWithTwoGirders = constraintWithTwoGirdersLocal;
		constraintWithEggTimerShape = constraintWithEggTimerShapeLocal;
		basePoint = basePointLocal;
	}

	void Start ()
	{

	}

	private void InitializeMaterials()
	{
		// The rope base material comes from Resources rather than the inspector.
		ropeColorMaterial = Resources.Load("Materials/ropeColorMaterial") as Material;
		int N = 128;
		_constraintMaterials = new Material[N + 1];
		_ropeConstraintMaterials = new Material[N + 1];
		// Each index gets its own material copy so its colour can be set independently.
		for(float i = 0; i < N; i++)
		{
			_constraintMaterials[(int) i] = Instantiate(colorMaterial);
			_ropeConstraintMaterials[(int) i] = Instantiate(ropeColorMaterial);
			// Red rises and green falls as i grows. For example, i=0 gives (0,2,0) and i=64 gives
			// (1,1,0).
			Color color = new Color((i*2)/N, 2 - (i * 2)/N, 0f);
			_constraintMaterials[(int) i].color = color;
			_ropeConstraintMaterials[(int) i].color = color;
		}
		// The extra slot at index N holds a fixed colour outside the gradient.
		_constraintMaterials[N] = Instantiate (colorMaterial);
		_constraintMaterials[N].color = new Color (0.403f, 0.176f, 0f);
		materialsInitialized = true;
	}
}
