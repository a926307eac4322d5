using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace GalleNo
{
	/// <summary>
	/// Scrolls the first child's Text in an endless loop inside this panel when it overflows, and
	/// best-fits it when it doesn't. Only one direction scrolls at a time.
	/// </summary>
	public class ScrollText : MonoBehaviour
	{
		/// <summary> Does text overflow horizontally? </summary>
		private bool horizontal;
		/// <summary> Does text overflow vertically? </summary>
		private bool vertical;
		/// <summary> Font size (value from object) </summary>
		private int fontSize;

		/// <summary> Scroll object - (this object, "Panel") </summary>
		private ScrollRect scrollRect;
		/// <summary> (first child of this object, "Text" ) </summary>
		private Text text;
		/// <summary> RectTransform of the text object ( the first child of this object ) </summary>
		private RectTransform rect;

		/// <summary> Horizontal wrap mode of text </summary>
		private HorizontalWrapMode horizontalWrap;
		/// <summary> Vertical wrap mode of text </summary>
		private VerticalWrapMode verticalWrap;
		/// <summary> Alignment of the text's anchor </summary>
		private TextAnchor textAnchor;
		/// <summary> Settings used by unity to calculate text's size </summary>
		private TextGenerationSettings setting;

		/// <summary> How many Unity Unit scrolls down in a second? (Units don't actually exist in Unity, but let's think in them.)</summary>
		public float speed = 10;
		/// <summary> Size of the panel </summary>
		private Vector2 panelSize = new Vector2();

		/// <summary> Beginning values are fetched </summary>
		public void Start()
		{
			//These first two are pretty obvious
			RectTransform panel = gameObject.GetComponent<RectTransform>(); // We determine the size of the panel from this
			// This object needs a first child carrying both Text and RectTransform; GetChild
			// throws if there is no child.
			Transform textTrans = transform.GetChild( 0 ); // Get the text object
			text = textTrans.GetComponent<Text>();		// Communication with unity's text component
			rect = textTrans.GetComponent<RectTransform>();// Without this the text won't actually move

			//Set the values from the object
			fontSize = text.fontSize;
			// The original overflow and alignment are saved because Rebuild overwrites them on the
			// Text. Rebuild always starts from these saved values, never from the current ones.
			horizontalWrap = text.horizontalOverflow;
			verticalWrap = text.verticalOverflow;
			textAnchor = text.alignment;
			panelSize.x = panel.rect.width;
			panelSize.y = panel.rect.height;
			setting = text.GetGenerationSettings( panelSize );
			setting.scaleFactor = 1;

			// Must run before Rebuild, which writes to scrollRect without checking it for null.
			AddScrollRect();	//Add scroll rect component if it's missing

			//Masks out anything outside the panel
			//This could be done in the editor but this makes the panel more easily modifiable.
			//We want it to work even 10 years from now
			gameObject.AddComponent<RectMask2D>();

			Rebuild(); //Start the magic
		}

		/// <summary> Adds <c>ScrollRect</c> if missing, sets the values </summary>
		private void AddScrollRect()
		{
			scrollRect = gameObject.GetComponent<ScrollRect>();
			if ( scrollRect == null )
			{
				scrollRect = gameObject.AddComponent<ScrollRect>();
			}

			//Movement by pointer would confuse us, and we don't need mouse inputs
			scrollRect.movementType = ScrollRect.MovementType.Unrestricted;
			//Inertia can possibly put the component's movement in unity controlled state,
			//That would mess up the scrolling.
			scrollRect.inertia = false;
			//This makes "text" the scrollRect's content, so it can be scrolled
			scrollRect.content = rect;
		}

		/// <summary> <para>Rebuilds the text, calculates which direction it needs to be heed</para> 
		///			  <para>If text doesn't overflow text is set to best fit,</para> 
		///			  <para>If it does overflow, starts the scrolling coroutines</para></summary>
		public void Rebuild()
		{
			// Before Start has run, text is null, so an early call does nothing.
			if ( text == null )
				return;
			//New rebuild means we stop any ongoing scrolls and fitting specialties
			StopAllCoroutines();
			//Besides we need to disable all stretching
			text.horizontalOverflow = horizontalWrap == HorizontalWrapMode.Wrap ? 
									HorizontalWrapMode.Wrap : HorizontalWrapMode.Overflow;
			text.verticalOverflow = verticalWrap == VerticalWrapMode.Truncate ?
									VerticalWrapMode.Truncate : VerticalWrapMode.Overflow;
			text.alignment = textAnchor;
			text.resizeTextForBestFit = false;
			text.resizeTextMaxSize = fontSize;
			// Best fit can shrink text to half its set size, e.g. 30 gives a range of 15..30.
			text.resizeTextMinSize = (int)( fontSize * 0.5f );
			text.fontSize = fontSize;

			//Determine overflow
			horizontal = horizontalWrap == HorizontalWrapMode.Overflow;
			// Horizontal overflow wins. Vertical scrolling is only considered when the text wraps
			// horizontally.
			vertical = !horizontal && verticalWrap == VerticalWrapMode.Overflow;
			scrollRect.horizontal = horizontal;
			scrollRect.vertical = vertical;



			if ( horizontal )		//Text grows to the right
			{
				//Check if text is larger than the space, with a 1% overflow margin for rounding errors.
				float preferredwidth = LayoutUtility.GetPreferredWidth( rect );

				// The ratio test implies the first test. With panel 200 and text 201 the ratio is
				// 1.005, so there is no scroll and best fit is used.
				if ( preferredwidth > panelSize.x && preferredwidth / panelSize.x > 1.01f )
				{
					//Ready the text for horizontal scrolling by adding ten spaces between the
					//starting text and  the text we scroll in. The repeated text is needed to make
					//the scrolling smooth
					text.text += "          ";
					// The text is doubled in place. Calling Rebuild again without resetting
					// text.text doubles the already doubled string.
					text.text += text.text;
					//settings are checked once more to correct for the added spaces
					TextAnchor left = GetLeftAlignment( textAnchor );
					setting.textAnchor = left;
					// Left alignment makes the copy's start sit at a fixed offset from the rect's
					// left edge, which the end-of-scroll position relies on.
					text.alignment = left;
					preferredwidth = LayoutUtility.GetPreferredWidth( rect );
					//size is always kept the same for consistency 
					rect.sizeDelta = new Vector2( preferredwidth, panelSize.y );
					//and finally scroll starts
					StartCoroutine( HorizontalScroll() );
				}
				else
				{
					//If scroll is not needed text is made to fit the panel.
					//This is done at the end because text cannot both scroll and shrink
					//at the same time. It also avoids some complications
					text.resizeTextForBestFit = true;
					rect.sizeDelta = panelSize;
				}
			}
			else if ( vertical )	//Text grows down
			{
				//Similar as previous, except for 10% margin
				float preferredheight = LayoutUtility.GetPreferredHeight( rect );

				if ( preferredheight > panelSize.y && preferredheight / panelSize.y > 1.1f )
				{
					//Ready the text for scrolling by adding two newlines between it and itself
					text.text += "\n";
					// This gives original, two newlines, the copy, then a trailing newline.
					text.text = text.text + "\n" + text.text;

					TextAnchor top = GetTopAlignment( textAnchor );
					setting.textAnchor = top;
					text.alignment = top;

					preferredheight = LayoutUtility.GetPreferredHeight( rect );
					rect.sizeDelta = new Vector2( panelSize.x - 2, preferredheight );

					StartCoroutine( VerticalScroll() );
				}
				else
				{
					text.resizeTextForBestFit = true;
					rect.sizeDelta = panelSize + new Vector2( -2, 0 );
				}
			}

			//At this point we have a static non-stretching text that either overflows to the right
			//or downwards at a steady predetermined rate
		}

		/// <summary> Gets the left alignment in the same row as the set alignment </summary>
		private TextAnchor GetLeftAlignment( TextAnchor anchor )
		{
			if ( anchor == TextAnchor.LowerCenter || anchor == TextAnchor.LowerLeft || anchor == TextAnchor.LowerRight )
			{
				return TextAnchor.LowerLeft;
			}
			else if ( anchor == TextAnchor.MiddleCenter || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.MiddleRight )
			{
				return TextAnchor.MiddleLeft;
			}
			// Upper row anchors, and anything else, go to UpperLeft.
			return TextAnchor.UpperLeft;
		}
		/// <summary> Gets the top alignment in the same column as the set alignment </summary>
		private TextAnchor GetTopAlignment( TextAnchor anchor )
		{
			if ( anchor == TextAnchor.LowerLeft || anchor == TextAnchor.MiddleLeft || anchor == TextAnchor.UpperLeft )
			{
				return TextAnchor.UpperLeft;
			}
			else if ( anchor == TextAnchor.LowerRight || anchor == TextAnchor.MiddleRight || anchor == TextAnchor.UpperRight )
			{
				return TextAnchor.UpperRight;
			}
			// Upper and Lower centre both fall through to UpperCenter.
			return TextAnchor.UpperCenter;
		}

		/// <summary> <p>Scrolls horizontally from left to right </p> 
		///			  <p>Uses a workaround where the text doesn't actually move, but the "window" does,<para/>
		///			  this enables the most accurate control over the scroll.</p></summary>
		private IEnumerator HorizontalScroll()
		{
			//This acts as "WaitForSeconds( 2 )"
			WaitForSeconds delay = new WaitForSeconds( 2 );
			//(Really unsure whats the difference between end of frame and wait for seconds)
			WaitForEndOfFrame frame = new WaitForEndOfFrame();

			//Width of the whole text
			float textSize = rect.sizeDelta.x;
			//This is how much the text can "stick inside" the panel at the end of scroll
			float panelSpace = panelSize.x / ( textSize - panelSize.x ) / 2;

			//Text is first brought in the middle
			rect.anchoredPosition = Vector2.zero;

			// Never ends on its own. Only StopAllCoroutines or disabling the object stops it.
			while ( true )
			{
				//Before starting the scroll wait two seconds, then
				scrollRect.horizontalNormalizedPosition = 0;
				yield return delay;

				while ( true )
				{
					//Moves scroll text speed/wholetextsize every frame
					scrollRect.horizontalNormalizedPosition += speed / textSize * Time.deltaTime;
					//When the scroll bar is in its endpoint +the aforedetermined spaced ending we stop.
					if ( scrollRect.horizontalNormalizedPosition >= 0.5f + panelSpace )
					{
						// The loop pauses two seconds before every pass, including after this jump
						// back.
						scrollRect.horizontalNormalizedPosition = 0;
						break;
					}

					yield return frame; //Wait until the end of frame
				}
			}
		}
		/// <summary>Exactly like <c>HorizontalScroll()</c>, except vertically</summary>
		private IEnumerator VerticalScroll()
		{
			WaitForSeconds delay = new WaitForSeconds( 2 );
			WaitForEndOfFrame frame = new WaitForEndOfFrame();

			float textSize = rect.sizeDelta.y;
			//Vertical scrolling begins in the middle and ends at the bottom,so space is half the scroll
			//distance, plus halve the line height.Example with numbers:
			//Total text is 100, Panel is 60, line spacing is 16
			//Scrollbar starts in the middle of text: ( 50 - 16 ) /( 100 - 60 ): 34/40: 0.85
			//Scrollbar ends at the bottom of text: ( 100 - 16 ) /( 100 - 60 ): 84/40: 2.1
			//Space to be left at the end is: ( 2.1 - 0.85 ) / 2: 1.25/2: 0.625
			float lineSpacing = ( text.lineSpacing - 1 ) * text.font.lineHeight;
			float panelSpace = ( textSize / 2 - lineSpacing - ( panelSize.y / ( textSize - panelSize.y ) ) )
								/ ( textSize - panelSize.y / ( textSize - panelSize.y ) ) - ( panelSize.y / ( textSize - panelSize.y ) / 2 );

			rect.anchoredPosition = Vector2.zero;

			while ( true )
			{
				//Start from top
				scrollRect.verticalNormalizedPosition = 1;
				yield return delay;

				while ( true )
				{
					//Moves scroll text speed / panelsize
					scrollRect.verticalNormalizedPosition -= speed / panelSize.y / ( textSize / panelSize.y ) * Time.deltaTime;

					// The vertical pass runs from the top (1) down to panelSpace, then jumps back
					// to the top.
					if ( scrollRect.verticalNormalizedPosition <= panelSpace )
					{
						scrollRect.verticalNormalizedPosition = 1;
						break;
					}

					yield return frame;
				}
			}
		}

		/// <summary>Possibly public "fix" method in case scrolling stops for whatever reason</summary> 
		public void RestartHorScroll()
		{
			// Always starts the horizontal loop, whatever direction Rebuild chose. The text must
			// already be prepared for horizontal scrolling.
			StopAllCoroutines();
			StartCoroutine( HorizontalScroll() );
		}
	}
}
