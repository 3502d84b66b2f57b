using UnityEngine;

/// <summary>
/// Base of the scrolling lists drawn by the main GUI. The window is inset by listMargin to the
/// list frame (listSize); rows are rowSize tall and the subclass sets numRows, rList and
/// scrollMax. On touch screens a finger or mouse drag inside the frame scrolls scrollPosition
/// (handled in DrawScrollThumb); on desktop a scrollbar does.
/// </summary>
public abstract class GUITouchScrollView
{
	public Rect windowRect;
	public Vector2 listMargin;
	public Vector2 listSize;
	public Vector2 rowSize;
	public int numRows;

	public Rect rList;	// the content, in scroll view coordinates
	public Vector2 scrollPosition = Vector2.zero;
	public float scrollMax;	// may be negative when the content fits the frame

	public bool scrollThumbEnabled;
	public bool desktopScrolling;
	public Rect desktopScrollBarRect;
	public Texture2D scrollThumbTexture;

	// When set (with scrollPosition), DrawWindow keeps scrollPosition within the content once.
	public bool savedScroll;

	private bool dragging;
	private Vector2 lastDragPos;

	/// <summary>
	/// Sets up the geometry only; subclasses fill their data themselves (updateData is not called
	/// here).
	/// </summary>
	public GUITouchScrollView(Rect wRect, int rowHeight)
	{
		windowRect = wRect;
		listMargin = new Vector2(wRect.width * 0.04f, wRect.height * 0.02f);
		listSize = new Vector2(wRect.width - listMargin.x * 2f, wRect.height - listMargin.y * 2f);
		rowSize = new Vector2(listSize.x, rowHeight);
		rList = new Rect(0, 0, rowSize.x, 0);
		scrollThumbTexture = Resources.Load("Textures/GUI/scrollThumb") as Texture2D;
		desktopScrolling = Application.isEditor;
	}

	public abstract void DrawWindow();

	public virtual void updateData() { }

	public virtual void ActionSubscribe() { }

	public virtual void ActionUnSubscribe() { }

	private Rect ScrollFrame
	{
		get { return new Rect(windowRect.x + listMargin.x, windowRect.y + listMargin.y, listSize.x, listSize.y); }
	}

	public void RestoreSavedScrollPosition()
	{
		savedScroll = false;
		scrollPosition.y = Mathf.Clamp(scrollPosition.y, 0f, Mathf.Max(0f, scrollMax));
	}

	/// <summary>
	/// Follows the drag (once a frame) and draws the thumb at the right of the list frame, its
	/// length the visible share of the content.
	/// </summary>
	public void DrawScrollThumb()
	{
		if (Event.current.type == EventType.Repaint)
		{
			followDrag();
		}

		Rect frame = ScrollFrame;
		float contentHeight = Mathf.Max(rList.height, frame.height);
		float thumbHeight = Mathf.Max(frame.height * frame.height / contentHeight, frame.height * 0.08f);
		float progress = scrollMax > 0f ? Mathf.Clamp01(scrollPosition.y / scrollMax) : 0f;
		Rect thumb = new Rect(frame.xMax + listMargin.x * 0.3f, frame.y + (frame.height - thumbHeight) * progress,
		                      listMargin.x * 0.4f, thumbHeight);
		GUI.DrawTexture(thumb, scrollThumbTexture);
	}

	/// <summary>
	/// A press that starts inside the frame drags the list with the finger (first touch, else the
	/// mouse); the position stays within 0..scrollMax.
	/// </summary>
	private void followDrag()
	{
		Vector2 pos;
		bool pressed, held;
		if (Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			pos = touch.position;
			pressed = touch.phase == TouchPhase.Began;
			held = touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary;
		}
		else
		{
			pos = Input.mousePosition;
			pressed = Input.GetMouseButtonDown(0);
			held = Input.GetMouseButton(0);
		}
		// Input is bottom-up, the GUI top-down.
		pos.y = Screen.height - pos.y;

		if (pressed)
		{
			dragging = ScrollFrame.Contains(pos);
		}
		else if (held && dragging)
		{
			scrollPosition.y = Mathf.Clamp(scrollPosition.y + (lastDragPos.y - pos.y), 0f, Mathf.Max(0f, scrollMax));
		}
		else
		{
			dragging = false;
		}
		lastDragPos = pos;
	}
}
