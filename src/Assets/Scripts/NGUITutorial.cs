using UnityEngine;

/// <summary>
/// NGUI Tutorial controller
/// labels, arrows, colours etc.
/// </summary>
public class NGUITutorial : MonoBehaviour
{
    /// <summary>
    /// Direction for side arrow
    /// </summary>
    public enum Direction
    {
        Left = 0,
        Right = 1
    }

    // instance
    public static NGUITutorial instance;

    /// <summary>
    /// label for warnings and info
    /// </summary>
	public UILabel label; 
    
    /// <summary>
    /// side arrows
    /// </summary>
    public GameObject arrowRight, arrowUp;
    
    /// <summary>
    /// Material used for side arrows
    /// </summary>
    public Material arrowMaterial;

    /// <summary>
    /// default tutorial values
    /// </summary>
    public string infoText1Coord = "Çilek, muz, çikolata... Süt kutusunda hangisi varsa onu topla.";
    public string warning1Strawberry = "Çilek!";
    public string warning1Banana = "Muz!";
    public string warning1Chocolate = "Çikolata!";
    public string result1StrawberryCoord = "Yaşasın, bir kutu çilekli süt yaptın!";
    public string result1BananaCoord = "Yaşasın, bir kutu muzlu süt yaptın!";
    public string result1ChocolateCoord = "Yaşasın, bir kutu çikolatalı süt yaptın!";
    public string infoText2Coord = "Şimdi diğerlerinden kaç!";
    public string infoText3Coord = "Boşluklara dikkat! Zıpla!";
    public string dieCoord = "Düştün, daha dikkatli olmalısın.";
    public string infoEndCoord = "Artık hazırsın, oyun başlasın!";

    public string tutorial4Text = "Tünelden geçmek için eğilmelisin! ";
    public string tutorial4Fail = "Çarptın, daha dikkatli olmalısın.";
    public string tutorial5Text = "Dalların altından eğilerek geçmelisin!";
    public string tutorial5Fail = "Daha dikkatli olmalısın.";
    public string tutorial6Text = "Tavuk geliyor! Sağa kaç!";
    public string tutorial6Fail = "Çarptın, daha dikkatli olmalısın.";
    
    // vectors for tweening
    private Vector3 posVector = Vector3.zero;
    private Vector3 scaleVector = Vector3.zero;

    // shared tween configuration
    private GoTweenConfig tweenConf = new GoTweenConfig();

	// alpha value for label
    private float m_labelAlpha = 0;
	/// <summary>
	/// Go tweens this property by its name, "labelAlpha", so renaming it breaks showInfoText and
	/// hideInfoText. The setter copies the value into the label colour's alpha.
	/// </summary>
	public float labelAlpha
	{
		get { return m_labelAlpha; }
		set 
		{
			m_labelAlpha = value;
			Color c = label.color;
			c.a = m_labelAlpha;
			label.color = c;
		}
	}
	
	void Awake ()
	{
		// Awake runs before any Start, so other scripts can use instance from their Start. If
		// there are several copies, the last one to wake wins.
		instance = this;	
	}
	
	// Use this for initialization
	void Start ()
	{
		if (arrowRight != null)
			arrowRight.SetActive (false);
		if (arrowUp != null)
			arrowUp.SetActive (false);
		
		// Unlike the arrows above, arrowMaterial has no null check, so it must be assigned.
		// Changing the colour of this Material object changes every renderer that uses it.
		Color m = arrowMaterial.color;
		m.a = 0;
		arrowMaterial.color = m;
	}
	
    //==============================
    // General Methods
    //==============================

    /// <summary>
    /// Resets NGUI tutorials and start
    /// </summary>
    public void startTutorial()
    {
        // This version uses the arrows without null checks, so both must be assigned before the
        // tutorial restarts.
        gameObject.SetActive(true);
        arrowRight.SetActive (false);
        arrowUp.SetActive (false);

        Color m = arrowMaterial.color;
        m.a = 0;
        arrowMaterial.color = m;
        labelAlpha = 0;
    }

    /// <summary>
    /// Ends the tutorial
    /// </summary>
    public void endTutorial()
    {
        arrowRight.SetActive(false);
        arrowUp.SetActive(false);

		enabled = false;
    }

    //==============================
    // Label Methods
    //==============================

    /// <summary>
    /// Shows the information with a tween
    /// </summary>
    /// <param name="s">Text that could be shown</param>
	public void showInfoText (string s)
    {
        label.text = s;
		// Alpha goes back to 0 first, so every new text fades in from invisible over 0.3 s, even
		// if the last text was still showing.
		labelAlpha = 0;

        Go.to (this, 0.3f, new GoTweenConfig ()
			.floatProp ("labelAlpha", 1, false)
			.setEaseType (GoEaseType.Linear)
		);
	}
	
    /// <summary>
    /// Hides the information with a tween
    /// </summary>
	public void hideInfoText ()
	{
        Go.to (this, 0.7f, new GoTweenConfig ()
			.floatProp ("labelAlpha", 0, false)
			.setEaseType (GoEaseType.Linear)
		);
	}
	
    //==============================
    // Arrow Methods
    //==============================

    /// <summary>
    /// Initializes the arrow for given direction.
    /// Check method for postition and scale settings.
    /// </summary>
    /// <param name="direction">Direction, left or right</param>
    public void showArrow(Direction direction)
    {
        // left option is not used.
        arrowRight.gameObject.SetActive (true);

        // setting positional properties
        posVector.x = 0.1507614f;
		posVector.y = 0.3420691f;
		posVector.z = -0.227798f;
		
		scaleVector.x = 0.1110765f;
		scaleVector.y = 0.16367f;
		scaleVector.z = 1f;
		
		// The start pose is set directly. posVector and scaleVector are reused as scratch, so the
		// values below become the tween target.
		arrowRight.transform.localPosition = posVector;
		arrowRight.transform.localScale = scaleVector;
		
		// Tween target: over 1.2 s x moves from 0.151 to 0.918 and x scale grows from 0.111 to
		// 0.367. y and z stay fixed.
		posVector.x = 0.9181308f;
		posVector.y = 0.3420691f;
		posVector.z = -0.227798f;
		
		scaleVector.x = 0.3667362f;
		scaleVector.y = 0.16367f;
		scaleVector.z = 1f;
		
		// The material is forced to alpha 0 first. m is then reused as the target colour with
		// alpha 1.
		Color m = arrowMaterial.color;
		m.a = 0;
        arrowMaterial.color = m;
		m.a = 1;
		
        // transition of the arrow object
		tweenConf.clearProperties ();
		// tweenConf is shared by all arrow methods. The clearProperties call above drops the
		// properties from the last call, which would otherwise stack up.
		Go.to (arrowRight.transform, 1.2f, tweenConf
			.localPosition (posVector, false)
			.scale (scaleVector, false)
			.setEaseType (GoEaseType.Linear)
		);
		
        // transition of the arrow image
		Go.to (arrowMaterial, 0.2f, new GoTweenConfig ()
			.materialColor (m, "_Color", false)
			.setEaseType (GoEaseType.Linear)
		);
		
		// Color is a struct, so changing m here does not alter the fade-in already queued. The
		// fade-out starts at 0.8 s and lasts 0.4 s, ending at 1.2 s, which matches the Invoke
		// below.
		m.a = 0;
        Go.to(arrowMaterial, 0.4f, new GoTweenConfig ()
			.materialColor (m, "_Color", false)
			.setDelay(.8f)
			.setEaseType (GoEaseType.BackEaseOut)
		);

        // hides arrow
        Invoke("cleanArrow",1.2f);
	}
	
    /// <summary>
    /// Method to hide the arrow
    /// </summary>
	void cleanArrow ()
	{
        arrowRight.gameObject.SetActive(false);
	}

    /// <summary>
    /// Initializes the arrow upside
    /// </summary>
    public void showArrowUp()
    {
        // setting default properties
        arrowUp.gameObject.SetActive(true);

        posVector.x = 0.01146977f;
        posVector.y = 0.9140307f;
        posVector.z = -0.5682783f;

        arrowUp.transform.localPosition = posVector;
        // The up arrow has no scale tween, so its scale is set once here.
        arrowUp.transform.localScale = new Vector3(0.3667362f, 0.16367f, 1);

        posVector.x = 0.01129999f;
        posVector.y = 2.201635f;
        posVector.z = -0.5677766f;

        Color m = arrowMaterial.color;
        m.a = 0;
        arrowMaterial.color = m;
        m.a = 1;

        // transition of the arrow object
        tweenConf.clearProperties();
        Go.to(arrowUp.transform, .8f, tweenConf
            .localPosition(posVector, false)
            .setEaseType(GoEaseType.BackEaseInOut)
        );

        // transition of the arrow image
        Go.to(arrowMaterial, 0.1f, new GoTweenConfig()
            .materialColor(m, "_Color", false)
            .setEaseType(GoEaseType.BackEaseInOut)
        );

        // The fade-out starts at 0.4 s and lasts 0.4 s, so it ends with the 0.8 s move. The arrow
        // is deactivated at 1.2 s.
        m.a = 0;
        Go.to(arrowMaterial, 0.4f, new GoTweenConfig()
            .materialColor(m, "_Color", false)
            .setDelay(.4f)
            .setEaseType(GoEaseType.BackEaseOut)
        );

        // hide arrow
        Invoke("cleanArrowUp", 1.2f);
    }

    /// <summary>
    /// Method to hide the arrow 
    /// </summary>
    void cleanArrowUp()
    {
        // showArrowUp and showArrowDown both use this, because both drive arrowUp.
        arrowUp.gameObject.SetActive(false);
    }

    /// <summary>
    /// Initializes the arrow downside
    /// </summary>
    public void showArrowDown()
    {
        // setting default properties
        arrowUp.gameObject.SetActive(true);

        posVector.x = 0.01146977f;
        posVector.y = 2.201635f;
        posVector.z = -0.5682783f;

        arrowUp.transform.localPosition = posVector;
        // The negative x scale mirrors the same arrowUp object. The path is the reverse of
        // showArrowUp: y goes from 2.20 to 0.914.
        arrowUp.transform.localScale = new Vector3(-0.3667362f, 0.16367f, 1);

        posVector.x = 0.01129999f;
        posVector.y = 0.9140307f;
        posVector.z = -0.5677766f;

        Color m = arrowMaterial.color;
        m.a = 0;
        arrowMaterial.color = m;
        m.a = 1;

        // transition of the arrow object
        tweenConf.clearProperties();
        Go.to(arrowUp.transform, .8f, tweenConf
            .localPosition(posVector, false)
            .setEaseType(GoEaseType.BackEaseInOut)
        );

        // transition of the arrow image
        Go.to(arrowMaterial, 0.1f, new GoTweenConfig()
            .materialColor(m, "_Color", false)
            .setEaseType(GoEaseType.BackEaseInOut)
        );

        m.a = 0;
        Go.to(arrowMaterial, 0.4f, new GoTweenConfig()
            .materialColor(m, "_Color", false)
            .setDelay(.4f)
            .setEaseType(GoEaseType.BackEaseOut)
        );

        // hide arrow
        Invoke("cleanArrowUp", 1.2f);
    }
}
