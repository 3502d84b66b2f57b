using System;
using UnityEngine;

/// <summary>
/// About screen scroll text.
/// </summary>
public class AboutTextScrollView : GUITouchScrollView
{
  private GUIStyle TextStyleSm;
  private GUIStyle TextStyleContact;

  private const string contentLocation = "Text/About";
  private string content;

  private Rect rScrollFrame;

  private Texture2D buttonTexture;
  private Rect supportButton;
  private const string contactText = "Contact us";

  private ClickRow[] ClickRows;

  struct ClickRow
  {
    public Rect location;
    public string link;
    public ClickRow(Rect loc, string url)
    {
      location = loc;
      link = url;
    }
  };

  public AboutTextScrollView(Rect wRect, int rowHeight) : base(wRect, rowHeight)
  {
    TextStyleSm = new GUIStyle(GUIUtil.baseTextStyle);
    // The font scales against a 640 px reference width. Example: a 1280 px area gives size 38.
    TextStyleSm.fontSize = (int)(mainGUI.MainGUIArea.width / 640f * 19.0f);
    TextStyleSm.alignment = TextAnchor.UpperLeft;
    TextStyleSm.clipping = TextClipping.Clip;
    TextStyleSm.richText = true;

    // The row height equals the font size, so the link rows only line up if each text line is
    // exactly fontSize tall.
    rowSize.y = TextStyleSm.fontSize;

    // The Resources.Load result is used without a null check, so a missing asset fails here.
    content = (Resources.Load(contentLocation) as TextAsset).text;

    content = content.Replace("XversionstringX", Fentetix.Common.AppVersion);

    buttonTexture = Resources.Load("Textures/GUI/blue_button") as Texture2D;

//Set positions for your named links, one for each link.
    int offsetToMakeLinesWork = 9; //The line that the first link will start on, minus one. If the first link is on line 21, this offset is 20. Zero indexed.
    // Each link's position is hard-coded by line number. Editing the line layout of Text/About
    // moves the text away from these hit areas.
    ClickRows = new ClickRow[6] {
      new ClickRow(new Rect(0, rowSize.y * offsetToMakeLinesWork, windowRect.width * 0.5f, rowSize.y), "https://studio.example"),
      new ClickRow(new Rect(0, rowSize.y * ( offsetToMakeLinesWork + 6), windowRect.width * 0.7f, rowSize.y), "http://policy.minegame.example"),
      new ClickRow(new Rect(0, rowSize.y * (offsetToMakeLinesWork + 12), windowRect.width * 0.7f, rowSize.y), "https://minegame.example/tech"),
      new ClickRow(new Rect(0, rowSize.y * (offsetToMakeLinesWork + 25), windowRect.width * 0.9f, rowSize.y), "https://facebook.com/examplegame"),
      new ClickRow(new Rect(0, rowSize.y * (offsetToMakeLinesWork + 28), windowRect.width * 0.7f, rowSize.y), "https://twitter.com/examplegame"),
      new ClickRow(new Rect(0, rowSize.y * (offsetToMakeLinesWork + 31), windowRect.width * 0.7f, rowSize.y), "https://www.instagram.com/examplegame"),
    };

    string[] lines = content.Split('\n');
    numRows = lines.Length;

    // The support button starts on the row just after the last text line. It is placed before the
    // 5 buffer rows are added.
    supportButton = new Rect(listSize.x * 0.25f, numRows * rowSize.y, listSize.x * 0.5f, listSize.y * 0.12f);

    TextStyleContact = new GUIStyle(GUIUtil.baseTextStyle);
    TextStyleContact.alignment = TextAnchor.MiddleCenter;
    TextStyleContact.fontSize = GUIUtil.FontSizeCalc(TextStyleContact, contactText, new Vector2(supportButton.width * 0.7f, supportButton.height * 0.7f));

    numRows += 5; // add buffer space after text

    // Create scroll frame rect from the list margin and list size
    rScrollFrame = new Rect(windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y);

    // Create rectangle for scroll area; dimension is based on number of rows and size of rows
    rList = new Rect(0, 0, rowSize.x, numRows * rowSize.y);

    // This can be negative when the content is shorter than the frame. The thumb is then disabled
    // below.
    scrollMax = (numRows * rowSize.y) - (listSize.y);

    scrollThumbEnabled = rList.height > listSize.y;

    desktopScrollBarRect = new Rect(rScrollFrame.xMax, rScrollFrame.y, scrollThumbTexture.width, rScrollFrame.height);
  }

  /// <summary>
  /// Draw window based on scroll settings
  /// </summary>
  public override void DrawWindow()
  {
    GUI.depth = 5;
    // A NaN scroll offset would break BeginScrollView, so it is reset to the top.
    if (float.IsNaN(scrollPosition.y))
      scrollPosition.y = 0;
    if (desktopScrolling && scrollThumbEnabled)
    {
      scrollPosition.y = GUI.VerticalScrollbar(desktopScrollBarRect, scrollPosition.y, 1.0f, 0.0f, scrollMax);
    }
    scrollPosition = GUI.BeginScrollView(rScrollFrame, scrollPosition, rList, GUIStyle.none, GUIStyle.none);

    GUI.Label(rList, content, TextStyleSm);

    // Link buttons are in scroll-view coordinates, so they move with the text.
    for (int i = 0; i < ClickRows.Length; i++)
    {
      if (mainGUI.IsGUIinteractable(GUI.depth))
      {
        if (GUI.Button(ClickRows[i].location, GUIContent.none, GUIStyle.none))
        {
          URLController.OpenURL(ClickRows[i].link);
        }
      }
    }

    GUI.DrawTexture(supportButton, buttonTexture);
    GUI.Label(supportButton, contactText, TextStyleContact);
    if (mainGUI.IsGUIinteractable(GUI.depth))
    {
      if (GUI.Button(supportButton, GUIContent.none, GUIStyle.none))
      {
        URLController.OpenURL(GameData.SupportURL());
      }
    }

    GUI.EndScrollView();

    if (scrollThumbEnabled && !desktopScrolling)
    {
      DrawScrollThumb();
    }
    
    if (savedScroll)
    {//Restores position *after* BeginScrollView, because BeginScrollView resets the scrollPosition
      RestoreSavedScrollPosition();
    }
  }
}
