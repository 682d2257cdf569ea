/*
 * Shows one notification at a time from a FIFO queue through the Animator bool IsShow. Enqueue
 * drops a message whose text equals the last enqueued one, queues the rest, and starts display
 * when nothing is scheduled. A non-sticky message hides after notifyTime ms; after the hide
 * animation delay the next message is shown, or the scheduling flag is cleared. A sticky message
 * stays until a non-sticky one arrives.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Behaviours.Views
{
	public class NotifyLayoutBehaviour : MonoBehaviour
	{
		private const string DefaultColor = "#FFFFFF";
		private const string ErrorColor = "#FF0F0F";
		private const string ShowTrigger = "IsShow";

		[SerializeField]
		private GameObject rootLayout;

		[SerializeField]
		private Image backgroundImage;

		[SerializeField]
		private Image notifyImage;

		[SerializeField]
		private Text notifyText;

		[SerializeField]
		private long notifyTime = 2400L;

		[SerializeField]
		private long notifyAnimationDelay = 600L;

		private bool inUnsafe;
		/// <summary>
		/// True from the first display until a hide finds the queue empty; while true, Enqueue only
		/// queues.
		/// </summary>
		private bool dequeueScheduled;
		private bool prevStick;
		private string prevText = string.Empty;

		private readonly Queue<NotifyArgs> notifyQueue = new Queue<NotifyArgs>();

		public void Enqueue(string text, bool isError = false, string trace = null, bool stick = false)
		{
			Enqueue(new NotifyArgs(text, isError, trace, stick));
		}

		public void Enqueue(NotifyArgs args)
		{
			// Compares with the last enqueued text, not the one on screen, so a repeat is dropped
			// even after it has hidden.
			if (prevText == args.Text)
			{
				return;
			}

			// Going from sticky to non-sticky hides the sticky message; HideLayout's timer then
			// dequeues the new one.
			if (prevStick && prevStick != args.Stick)
			{
				HideLayout();
			}

			notifyQueue.Enqueue(args);
			if (!dequeueScheduled)
			{
				TryDequeue();
			}

			prevStick = args.Stick;
			prevText = args.Text;
		}

		private void TryDequeue()
		{
			// Returns before setting dequeueScheduled, so the message stays queued and the next
			// Enqueue tries again.
			if (null == rootLayout || null == notifyImage || null == notifyText)
			{
				return;
			}

			dequeueScheduled = true;
			var delay = TimeSpan.FromMilliseconds(notifyTime);
			var args = notifyQueue.Dequeue();
			var color = args.Error ? RichUnity.TryParseColor(ErrorColor) : RichUnity.TryParseColor(DefaultColor);
			backgroundImage.color = color;
			notifyImage.color = color;
			notifyText.text = args.Text;
			rootLayout.GetComponent<Animator>().SetBool(ShowTrigger, true);

			// Sticky messages get no hide timer; only a later non-sticky Enqueue hides them.
			if (!args.Stick)
			{
				Observable.Timer(delay).ObserveOnMainThread().Subscribe(_ => HideLayout());
			}
		}

		private void HideLayout()
		{
			var delay = TimeSpan.FromMilliseconds(notifyAnimationDelay);
			if (null != rootLayout)
			{
				var animator = rootLayout.GetComponent<Animator>();
				if (null != animator)
				{
					animator.SetBool(ShowTrigger, false);
				}
			}

			// Waits for the hide animation before showing the next message, so messages never
			// overlap.
			Observable.Timer(delay).ObserveOnMainThread().Subscribe(_ =>
			{
				if (!RichEnumerable.IsNullOrEmpty(notifyQueue))
				{
					TryDequeue();
				}
				else
				{
					dequeueScheduled = false;
				}
			});
		}

		public class NotifyArgs
		{
			public NotifyArgs(string text, bool error, string trace = null, bool stick = false)
			{
				Text = text;
				Error = error;
				Trace = trace;
				Stick = stick;
			}

			public string Text { get; private set; }

			public string Trace { get; private set; }

			public bool Error { get; private set; }

			public bool Stick { get; private set; }
		}
	}
}
