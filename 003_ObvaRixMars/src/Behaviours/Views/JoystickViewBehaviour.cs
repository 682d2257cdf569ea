/*
 * Implements an on-screen joystick. Pointer down sets Down, raises the canvas group's alpha, and
 * moves the base under the touch unless the fixed-joystick preference is on. Dragging then places
 * the knob inside the base, clamped to its radius, and pointer up re-centres it. Each Update
 * re-evaluates Force and, unless locked, publishes a JoystickInput snapshot. Dragging over the
 * throw-cancel object sets IsCancelThrow.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Storage;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views
{
	/// <summary>
	/// Immutable per-frame snapshot of the joystick state, sent to InputListener subscribers.
	/// </summary>
	public struct JoystickInput
	{
		public JoystickInput(float horizontal, float vertical, float distance, bool down, bool force, bool isCancelThrow) : this()
		{
			Horizontal = horizontal;
			Vertical = vertical;
			Distance = distance;
			Down = down;
			Force = force;
			IsCancelThrow = isCancelThrow;
		}

		public float Horizontal { get; private set; }
		public float Vertical { get; private set; }
		public float Distance { get; private set; }
		public bool Down { get; private set; }
		public bool Force { get; private set; }
		public bool IsCancelThrow { get; private set; }
    }

	public class JoystickViewBehaviour : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
	{
		private const string HorizontalAxisName = "Horizontal";
		private const string VerticalAxisName = "Vertical";

		/// <summary>
		/// Force turns on once Distance has stayed at or above ForceThreshold for ForceDelay units
		/// of RichTime.UnixTime.
		/// </summary>
		private const int ForceDelay = 600;
		private const float ForceThreshold = 0.9f;
		private const float MaxAnchorNumber = 1f;

		[SerializeField]
		private Image backgroundImage;

		[SerializeField]
		private Image foregroudImage;

		[SerializeField]
		private GameObject throwCancelObject;

		[SerializeField] private float foregroudImagePivotDelta = 2f;

		private RectTransform backgroundTransform;
		private RectTransform foregroundTransform;
		private Vector3 inputVector;

		private CanvasGroup canvasGroup;

		private bool isFixed;
		private bool isLock;

		/// <summary>
		/// Zero means no hold near the edge is being timed.
		/// </summary>
		private long startForceAt;

		private readonly ISubject<JoystickInput> inputSubject = new Subject<JoystickInput>();

		/// <summary>
		/// Uses the knob's anchored offset, which is in rect units rather than normalized, while it
		/// is non-zero. Otherwise it falls back to Unity's input axis, so keyboard or gamepad input
		/// still reaches subscribers.
		/// </summary>
		public float Horizontal => !foregroundTransform.anchoredPosition.x.IsZeroFloat() ? foregroundTransform.anchoredPosition.x : Input.GetAxis(HorizontalAxisName);

		public float Vertical => !foregroundTransform.anchoredPosition.y.IsZeroFloat() ? foregroundTransform.anchoredPosition.y : Input.GetAxis(VerticalAxisName);

		public bool Down { get; private set; }

		public bool Force { get; private set; }

		public bool IsCancelThrow { get; private set; }

		public float Distance
		{
			get
			{
				// Divides the knob's distance from centre by the base width over
				// foregroudImagePivotDelta. With a width of 200 and delta 2, a knob at 100 gives
				// 1.0, the clamped edge.
				var distance = Vector3.Distance(Vector3.zero, foregroundTransform.localPosition);
				return distance / (backgroundImage.rectTransform.sizeDelta.x / foregroudImagePivotDelta);
			}
		}

		public IObservable<JoystickInput> InputListener => inputSubject;

		public GameObject ThrowCancelObject => throwCancelObject;

		public bool IsLock => isLock;

		public void OnDrag(PointerEventData eventData)
		{
			// Drag events are ignored until a pointer is down on the joystick.
			if (Down)
			{
				SetForegroundPosition(eventData);

				// Matches the hovered object by name, so any object sharing the cancel object's
				// name also cancels.
				if( null != throwCancelObject && null != eventData.pointerEnter && eventData.pointerEnter.name == throwCancelObject.name)
				{
					IsCancelThrow = true;
				}
				else
				{
					IsCancelThrow = false;
				}
			}
		}

		public void OnPointerUp(PointerEventData eventData)
		{
			PointerUp();
			// Base returns to its anchored origin, undoing the jump made in OnPointerDown.
			backgroundTransform.anchoredPosition = Vector2.zero;
		}

		public void OnPointerDown(PointerEventData eventData)
		{
			Down = true;

			if (null != canvasGroup)
			{
				canvasGroup.alpha = MaxAnchorNumber;
			}

			if (!isFixed)
			{
				// For a floating joystick the base jumps to the touch point, so the knob starts
				// centred.
				backgroundTransform.position = eventData.position;
			}

			// Placing the knob right away means the first Update already sees the touch offset.
			OnDrag(eventData);
		}

		public void SetLock(bool result)
		{
			isLock = result;
		}

		[UsedImplicitly]
		private void Awake()
		{
			foregroundTransform = foregroudImage.GetComponent<RectTransform>();
			backgroundTransform = backgroundImage.GetComponent<RectTransform>();
			canvasGroup = GetComponent<CanvasGroup>();
			isFixed = PrefsStorage.Instance.FixedJoystick;
		}

		[UsedImplicitly]
		private void Update()
		{
			// Force is cleared and its timer reset as soon as Distance drops below the threshold.
			if (Distance >= ForceThreshold)
			{
				if (startForceAt == 0)
				{
					startForceAt = RichTime.UnixTime();
				}

				if (RichTime.UnixTime() - startForceAt >= ForceDelay)
				{
					Force = true;
				}
			}
			else
			{
				Force = false;
				startForceAt = 0;
			}

			// While locked, Force still updates but nothing is published.
			if (!isLock)
			{
				inputSubject.OnNext(new JoystickInput(Horizontal, Vertical, Distance, Down, Force, IsCancelThrow));
			}
		}

		private void SetForegroundPosition(PointerEventData eventData)
		{
			Vector2 normalized;
			// Skipped if the screen point cannot be mapped into the base rect; the knob then keeps
			// its last position.
			if (RectTransformUtility.ScreenPointToLocalPointInRectangle(backgroundTransform, eventData.position, eventData.pressEventCamera, out normalized))
			{
				// Trace with base 200×200 and delta 2: local x 80 becomes 0.4, then 0.8, which is
				// kept and placed at 80. Local x 150 becomes 1.5, is normalized to 1 and placed at
				// 100. Vertical input is carried in z.
				normalized.x = normalized.x / backgroundTransform.sizeDelta.x;
				normalized.y = normalized.y / backgroundTransform.sizeDelta.y;
				inputVector = new Vector3(normalized.x * foregroudImagePivotDelta, 0, normalized.y * foregroudImagePivotDelta);
				inputVector = inputVector.magnitude > MaxAnchorNumber ? inputVector.normalized : inputVector;
				var x = inputVector.x * (backgroundTransform.sizeDelta.x / foregroudImagePivotDelta);
				var y = inputVector.z * (backgroundTransform.sizeDelta.y / foregroudImagePivotDelta);
				foregroundTransform.anchoredPosition = new Vector3(x, y);
			}
		}

		private void PointerUp()
		{
			inputVector = Vector3.zero;
			foregroundTransform.anchoredPosition = Vector3.zero;
			if (null != canvasGroup)
			{
				// The released joystick is dimmed to half alpha; OnPointerDown restores full
				// alpha.
				canvasGroup.alpha = 0.5f;
			}

			Down = false;
		}

		/// <summary>
		/// IsCancelThrow stays true after this until the next drag while down recomputes it.
		/// </summary>
		public void CancelDown()
		{
			IsCancelThrow = true;
			PointerUp();
		}
    }
}
