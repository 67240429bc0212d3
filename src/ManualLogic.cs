using System.Collections.Generic;
using System.Xml;
using UnityEngine;
/// <summary>
/// Control the manual like showing and hidind the manual, changing its texts, order, and the logic about it.
/// This logic is also responsable to manipulate the manual scroll view.
/// </summary>
public class ManualLogic : MonoBehaviour
{
    /// <summary>
    /// Gets if the manual is visible or not.
    /// </summary>
    public bool Visible
    {
        get { return visible; }
    }

    /// <summary>
    /// If the manual should be verbose.
    /// </summary>
    [Tooltip("Whether it should or should not be verbose."), Header("Debug Settings")]
    public bool verbose;

    /// <summary>
    /// The element that blocks the clicks when the manual is active.
    /// </summary>
    [Tooltip("The element that blocks the clicks when the manual is active."), Header("UI Elements")]
    public GameObject blocker;

    /// <summary>
    /// The time it continues to scroll after removing the finger or the mouse from the screen.
    /// </summary>
    [Tooltip("The time it continues to scroll after removing the finger or the mouse from the screen."), Header("Manual Settings")]
    public float inertiaTime;

    /// <summary>
    /// The velocity of the movement at the time of inertia.
    /// </summary>
    [Tooltip("The velocity of the movement at the time of inertia.")]
    public float inertiaVelocity;

    /// <summary>
    /// The velocity of the movement with the drag.
    /// </summary>
    [Tooltip("The velocity of the movement with the drag.")]
    public float movingVelocity;

    /// <summary>
    /// The velocity of the movement with the drag using touch.
    /// </summary>
    [Tooltip("The velocity of the movement with the drag using touch.")]
    public float touchMovingVelocity;

    /// <summary>
    /// The font used to display the manual.
    /// </summary>
    [Tooltip("The font used to display the manual.")]
    public Font manualFont;

    /// <summary>
    /// The title for the manual (so GUI can handle its input).
    /// </summary>
    private const string windowTitle = "";

    /// <summary>
    /// The section that stores the manual texts.
    /// </summary>
    private XmlNodeList nodesList;

    /// <summary>
    /// Gets a reference to the language script to translate the manual.
    /// </summary>
    private UILanguage languageScript;

    /// <summary>
    /// The manual texts.
    /// </summary>
    private List<string> texts = new List<string>();

    /// <summary>
    /// The horizontal margin of the manual's window.
    /// </summary>
    private float marginH;

    /// <summary>
    /// The vertical margin of the manual's window.
    /// </summary>
    private float marginV;

    /// <summary>
    /// Stores the positions when the text category begins.
    /// </summary>
    private List<int> textCategory;

    /// <summary>
    /// Stores the position of the texgts that will appear in the first scene.
    /// </summary>
    private int begginingEndPosition;

    /// <summary>
    /// Stores the positions of the texts that will appear centered.
    /// </summary>
    private List<int> textsCentered;

    /// <summary>
    /// The manual scroll view position.
    /// </summary>
    private Vector2 scrollPosition;

    /// <summary>
    /// Stores if the manual is currently visible or not.
    /// </summary>
    private bool visible;

    /// <summary>
    /// The size and position of the manual's window.
    /// </summary>
    private Rect windowRect;

    /// <summary>
    /// The ratio between the current data and the original data which was set to the 55pt font in the Nexus 7 Device.
    /// </summary>
    private float sizeRatio;

    /// <summary>
    /// The texture of the background.
    /// </summary>
    private Texture2D backgroundTexture;

    /// <summary>
    /// The texture of the button.
    /// </summary>
    private Texture2D buttonTexture;

    /// <summary>
    /// The texture of the pressed button.
    /// </summary>
    private Texture2D activeButtonTexture;

    /// <summary>
    /// The texture of the scroll bar.
    /// </summary>
    private Texture2D scrollBarTexture;

    /// <summary>
    /// The window's style of the manual.
    /// </summary>
    private GUIStyle windowStyle;

    /// <summary>
    /// The button's style of the manual.
    /// </summary>
    private GUIStyle buttonStyle;

    /// <summary>
    /// The letters style of the manual.
    /// </summary>
    private GUIStyle labelStyle;

    /// <summary>
    /// The scrollbar style of the manual.
    /// </summary>
    private GUIStyle scrollStyle;

    /// <summary>
    /// Whether the manual exists in the current language.
    /// </summary>
    private bool manualExists = true;
    
    /// <summary>
    /// Identifier for the finger used to move the screen.
    /// </summary>
    private int aFingerID = -1;

    /// <summary>
    /// At this time, the touch phase ended.
    /// It is used to control the inertia movement. 
    /// </summary>
    private float timeTouchPhaseEnded = float.MaxValue;

    /// <summary>
    /// The time at which remote touch was first detected.
    /// It is used to control the inertia effect.
    /// </summary>
    private float startTime;

    /// <summary>
    /// At this position, the remote touch was first detected.
    /// It is used to determine the delta movement.
    /// </summary>
    private Vector2 mousePos;

    /// <summary>
    /// If the touch or click happened inside the manual window.
    /// </summary>
    private bool inside;

    /// <summary>
    /// The delta scale or the trigger acceleration.
    /// It is used to simulate the drag movement with acceleration.
    /// </summary>
    private Vector2 delta;

    /// <summary>
    /// Set the margin, Center the manual text, initiate variables,
    /// prepare the manual GUI and change its text according to the
    /// selected language.
    /// </summary>
    private void Awake()
    {
        textCategory = new List<int>();
        marginH = Screen.width * 0.023f;
        marginV = Screen.height * 0.11f;
        sizeRatio = Screen.width * 0.11f / 55;
        textsCentered = new List<int>();

        //Initialize manual background and button textures
        backgroundTexture = MakeTex(2, 2, new Color(1, 1, 1, 0.8f));
        buttonTexture = MakeTex(2, 2, new Color(0.71f, 0.22f, 0.11f, 1f));
        activeButtonTexture = MakeTex(2, 2, new Color(0.53f, 0.17f, 0.09f, 1f));
        scrollBarTexture = MakeTex(2, 2, new Color(0.53f, 0.17f, 0.09f, 0f));

        //Initialize manual window style
        windowStyle = new GUIStyle();
        windowStyle.normal.background = backgroundTexture;

        //Initialize close button style
        buttonStyle = new GUIStyle();
        buttonStyle.normal.background = buttonTexture;
        buttonStyle.normal.textColor = Color.white;
        buttonStyle.hover.background = buttonTexture;
        buttonStyle.hover.textColor = Color.white;
        buttonStyle.focused.background = buttonTexture;
        buttonStyle.focused.textColor = Color.white;
        buttonStyle.active.background = activeButtonTexture;
        buttonStyle.margin = new RectOffset(Screen.width - (int)(73 * sizeRatio), 0, 0, 5);
        buttonStyle.alignment = TextAnchor.MiddleCenter;
        buttonStyle.fontSize = (int)(20 * sizeRatio);

        //Initialize text style
        labelStyle = new GUIStyle();
        labelStyle.richText = true;
        labelStyle.wordWrap = true;
        labelStyle.margin = new RectOffset(20, 20, 20, 20);

        //Initialize scroll style
        scrollStyle = new GUIStyle();
        scrollStyle.normal.background = scrollBarTexture;

        //Initialize manual window rect
        windowRect = new Rect(marginH, marginV, Screen.width - (marginH * 2), Screen.height - (marginV * 2));
    }

    /// <summary>
    /// Loads the UI Language and reads the XML manual.
    /// </summary>
    private void Start()
    {
        languageScript = GetComponent<UILanguage>();
        ChangeManualLanguage();
    }

    /// <summary>
    /// Controls the visibility of the manual by toggling its value
    /// </summary>
    public void ChangeManualVisibility()
    {
        visible = visible ? false : true;
        blocker.SetActive(visible);
    }

    /// <summary>
    /// Clears and reads all came XML strings, leaving everything ready to show the manual
    /// </summary>
    public void ChangeManualLanguage()
    {
        if (languageScript == null)
        {
            return;
        }

        texts.Clear();
        textsCentered.Clear();
        textCategory.Clear();
        string textToPrint = string.Empty;

        try
        {
            ReadFile(Application.streamingAssetsPath + "/Manual/manual_" + languageScript.GetLanguages()[languageScript.GetSelectedLanguage()].LanguageName + ".xml");
            manualExists = true;

            string textBeingAdded = string.Empty;

            foreach (XmlNode node in nodesList)
            {
                if (!node.Name.Equals("section"))
                {
                    textBeingAdded = "<size=" + (int)(int.Parse(((XmlElement)node).GetAttribute("size")) * sizeRatio) + ">" +
                        "<color=" + ((XmlElement)node).GetAttribute("color") + ">" + node.InnerText + "</color>" +
                        "</size>";

                    if (((XmlElement)node).HasAttribute("bold"))
                    {
                        textBeingAdded = "<b>" + textBeingAdded + "</b>";
                    }

                    if (((XmlElement)node).HasAttribute("center") || textToPrint.Length >= 1000)
                    {
                        if (!textToPrint.Equals(string.Empty))
                        {
                            texts.Add(textToPrint);
                            textToPrint = string.Empty;
                        }
                        
                        if (((XmlElement)node).HasAttribute("center"))
                        { 
                            textsCentered.Add(texts.Count);
                        }
                    }

                    textToPrint += textBeingAdded + "\n";

                    if (((XmlElement)node).HasAttribute("center"))
                    { 
                        texts.Add(textToPrint);
                        textToPrint = string.Empty;
                    }
                    begginingEndPosition = texts.Count + 1;
                }
                else
                {
                    foreach (XmlElement elementNode in node)
                    {
                        textBeingAdded = "<size=" + (int)(int.Parse(elementNode.GetAttribute("size")) * sizeRatio) + ">" +
                            "<color=" + elementNode.GetAttribute("color") + ">" + elementNode.InnerText + "</color>" +
                            "</size>";

                        if (elementNode.HasAttribute("bold"))
                        {
                            textBeingAdded = "<b>" + textBeingAdded + "</b>";
                        }

                        if (elementNode.HasAttribute("center") || textToPrint.Length >= 1000)
                        {
                            if (!textToPrint.Equals(string.Empty))
                            {
                                texts.Add(textToPrint);
                                textToPrint = string.Empty;
                            }
                            
                            if (elementNode.HasAttribute("center"))
                            { 
                                textsCentered.Add(texts.Count);
                            }
                        }
                        
                        textToPrint += textBeingAdded + "\n";
                        
                        if (elementNode.HasAttribute("center"))
                        { 
                            texts.Add(textToPrint);
                            textToPrint = string.Empty;
                        }
                    }
                    textCategory.Add(texts.Count - 1);
                }
            }
        }
        catch (System.Exception e)
        {
            Debug.Log(e.Message);
            texts.Clear();
            textToPrint = "<size=26><b>" + languageScript.GetString("manualNotFound") + "</b></size>";
            manualExists = false;
        }

        texts.Add(textToPrint);
    }

    /// <summary>
    /// Read the XML manual file.
    /// </summary>
    /// <param name="manualFile">The XML manual file path.</param>
    private void ReadFile(string manualFile)
    {
        XmlDocument xmlDoc = new XmlDocument();

        if (Application.platform == RuntimePlatform.Android)
        {
            WWW url = new WWW(manualFile);

            while (!url.isDone) { }

            xmlDoc.LoadXml(url.text);
        }
        else
        {
            xmlDoc.Load(manualFile);
        }

        XmlElement root = xmlDoc.DocumentElement;
        nodesList = root.ChildNodes;
    }

    /// <summary>
    /// Create the manual GUI and the scroll system.
    /// </summary>
    private void OnGUI()
    {
        if (!visible)
        {
            return;
        }

        GUI.skin.verticalScrollbar = scrollStyle;
        GUI.skin.verticalScrollbar.fixedWidth = Screen.width * 0.05f;
        GUI.skin.verticalScrollbarThumb.fixedWidth = Screen.width * 0.05f;
        GUI.skin.verticalScrollbarThumb.fixedHeight = Screen.height * 0.05f;

        GUI.skin.font = manualFont;

        windowRect = GUILayout.Window(0, windowRect, DrawManualWindow, windowTitle, windowStyle);
    }

    /// <summary>
    /// Create the background texture.
    /// </summary>
    /// <param name="width">The backgroung width.</param>
    /// <param name="height">The background height.</param>
    /// <param name="col">The background color and alpha.</param>
    private Texture2D MakeTex(int width, int height, Color col)
    {
        Color[] pix = new Color[width * height];

        for (int i = 0; i < pix.Length; i++)
        {
            pix[i] = col;
        }

        Texture2D result = new Texture2D(width, height);
        result.SetPixels(pix);
        result.Apply();

        return result;
    }

    /// <summary>
    /// Function called from GUILayout.Window(). It controls the window elements.
    /// </summary>
    /// <param name="windowID">The window id.</param>
    private void DrawManualWindow(int windowID)
    {
        if (GUILayout.Button("X", buttonStyle, GUILayout.MinHeight(50 * sizeRatio), GUILayout.MaxHeight(50 * sizeRatio), GUILayout.MinWidth(50 * sizeRatio), GUILayout.MaxWidth(50 * sizeRatio)))
        {
            ChangeManualVisibility();
        }

        DrawLogsList();
    }

    /// <summary>
    /// Control the manual scroll and the text majed.
    /// </summary>
    private void DrawLogsList()
    {
        scrollPosition = GUILayout.BeginScrollView(scrollPosition);

        DragSystem();

        GUILayout.BeginVertical();
        int selectedIsland = GameSettings.selectedIsland;
        int endPos = 0, begPos = 0;
        if (manualExists)
        {
            if (selectedIsland != -1 && selectedIsland != 4)
            {
                if (selectedIsland != 0)
                {
                    begPos = textCategory[selectedIsland - 1] + 2;
                }
                else
                {
                    begPos = 0;
                }

                endPos = textCategory[selectedIsland] + 2;
            }

            if (selectedIsland == 4 || selectedIsland == -1)
            {
                renderText(0, texts.Count);
            }
            else
            {
                if (selectedIsland != 0)
                {
                    renderText(0, begginingEndPosition);
                }

                renderText(begPos, endPos);
            }
        }
        else
        {
            renderText(0, 1);
        }
        
        GUILayout.EndVertical();

        Rect innerScrollRect = GUILayoutUtility.GetLastRect();

        GUILayout.EndScrollView();

        Rect outerScrollRect = GUILayoutUtility.GetLastRect();

        if (Event.current.type == EventType.Repaint && IsScrolledToBottom(innerScrollRect, outerScrollRect))
        {
            ScrollToBottom();
        }
        GUI.contentColor = Color.white;
    }

    private void renderText(int start, int end)
    {
        int textCenteredPosition = 0;
        for (int i = start; i < end; i++)
        {
            string text = texts[i];
            if (textCenteredPosition < textsCentered.Count)
            {
                if (textsCentered[textCenteredPosition] == i)
                {
                    labelStyle.alignment = TextAnchor.MiddleCenter;
                    textCenteredPosition++;
                }
                else
                {
                    labelStyle.alignment = TextAnchor.MiddleLeft;
                }
            }
            else
            {
                labelStyle.alignment = TextAnchor.MiddleLeft;
            }
            GUILayout.Label(text, labelStyle);
        }
    }

    /// <summary>
    /// Controls the drag movement of the manual window.
    /// </summary>
    private void DragSystem()
    {
        if (!visible || Event.current.type == EventType.Repaint)
        {
            return;
        }

        foreach (Touch aTouch in Input.touches)
        {
            if (aTouch.phase == TouchPhase.Began)
            {
                mousePos = GetGUIPosition(aTouch);
                if (windowRect.Contains(mousePos))
                {
                    aFingerID = aTouch.fingerId;
                }
            }
            else
            {
                if (aFingerID == aTouch.fingerId)
                {
                    if (aTouch.phase == TouchPhase.Ended || aTouch.phase == TouchPhase.Canceled)
                    {
                        timeTouchPhaseEnded = Time.time;
                        aFingerID = -1;
                    }
                    else
                    {
                        delta = -FixedTouchDelta(aTouch);
                        scrollPosition.y -= delta.y * touchMovingVelocity;
                        if (verbose)
                        {
                            Debug.Log("Touch: " + (delta.y * touchMovingVelocity));
                        }
                    }
                }
            }
        }

        if (Input.touchCount == 0)
        {
            if (Input.GetMouseButtonDown(0))
            {
                mousePos = GetGUIPosition();
                startTime = Time.time;

                if (windowRect.Contains(mousePos))
                {
                    inside = true;
                }
            }
            else
            {
                if (inside)
                {
                    delta = FixedTouchDelta();
                    scrollPosition.y -= delta.y * movingVelocity;
                    if (verbose)
                    {
                        Debug.Log("Normal: " + (delta.y * movingVelocity));
                    }

                    mousePos = GetGUIPosition();
                    startTime = Time.time;

                    if (Input.GetMouseButtonUp(0))
                    {
                        timeTouchPhaseEnded = Time.time;
                        inside = false;
                    }
                }
                else
                {
                    float timeDelta = Time.time - timeTouchPhaseEnded;
                    if (timeDelta > 0 && timeDelta < inertiaTime)
                    {
                        if (verbose)
                        {
                            Debug.Log("Inertia: " + delta.y + " * " + inertiaVelocity + " * " + (1f - (timeDelta / inertiaTime)) + " = " + (delta.y * inertiaVelocity * (1f - (timeDelta / inertiaTime))));
                        }

                        // The delta speed decreases in comparison to the time passed since the touch has ended
                        scrollPosition.y -= delta.y * inertiaVelocity * (1f - (timeDelta / inertiaTime));
                    }
                }
            }
        }
    }

    /// <summary>
    /// Check if the scroll is at the bottom.
    /// </summary>
    /// <param name="innerScrollRect">The internal (full-size) scroll rect.</param>
    /// <param name="outerScrollRect">The external (visible-area) scroll rect.</param>
    /// <returns>Whether it is or not at the bottom.</returns>
    private bool IsScrolledToBottom(Rect innerScrollRect, Rect outerScrollRect)
    {
        float innerScrollHeight = innerScrollRect.height;
        float scrollViewHeight = windowRect.height - windowStyle.padding.vertical;

        if (scrollViewHeight > innerScrollHeight)
        {
            return true;
        }
        
        return Mathf.Approximately(innerScrollHeight, scrollPosition.y + scrollViewHeight);
    }

    /// <summary>
    /// Scroll the window to the bottom.
    /// </summary>
    private void ScrollToBottom()
    {
        scrollPosition = new Vector2(0, int.MaxValue);
    }

    /// <summary>
    /// Gets the GUI position of a touch.
    /// </summary>
    /// <param name="aTouch">A touch.</param>
    /// <returns>The GUI position.</returns>
    public Vector2 GetGUIPosition(Touch aTouch)
    {
        Vector2 touchPos = aTouch.position;
        touchPos.y = Screen.height - touchPos.y;

        return touchPos;
    }

    /// <summary>
    /// Gets a fixed touch delta, to make it frame rate independent.
    /// </summary>
    /// <param name="aTouch">A touch.</param>
    /// <returns>The delta.</returns>
    public Vector2 FixedTouchDelta(Touch aTouch)
    {
        float fixedTimeScale = Time.deltaTime / aTouch.deltaTime;
        if (fixedTimeScale == 0 || float.IsNaN(fixedTimeScale) || float.IsInfinity(fixedTimeScale))
        {
            fixedTimeScale = 1;
        }

        return aTouch.deltaPosition * fixedTimeScale;
    }

    /// <summary>
    /// Gets the GUI position.
    /// </summary>
    /// <returns>The GUI position.</returns>
    public Vector2 GetGUIPosition()
    {
        Vector3 touchPos = Input.mousePosition;
        touchPos.y = Screen.height - touchPos.y;

        return touchPos;
    }

    /// <summary>
    /// Gets a fixed delta touch, to make it frame rate independent.
    /// </summary>
    /// <returns>The delta.</returns>
    public Vector2 FixedTouchDelta()
    {
        float fixedTimeScale = Time.deltaTime / (Time.time - startTime);
        if (fixedTimeScale == 0 || float.IsNaN(fixedTimeScale) || float.IsInfinity(fixedTimeScale))
        {
            fixedTimeScale = 1;
        }

        return (GetGUIPosition() - mousePos) * fixedTimeScale;
    }

    /// <summary>
    /// Allows manual to change its visibility outside.
    /// </summary>
    /// <param name="visibility">The manual visibility.</param>
    public void ManualVisibility(bool visibility)
    {
        transform.Find("ManualButton").gameObject.SetActive(visibility);
        if (!visibility)
        {
            visible = false;
            blocker.SetActive(false);
        }
    }
}
