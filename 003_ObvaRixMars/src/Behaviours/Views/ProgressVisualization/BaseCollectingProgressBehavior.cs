/*
 * Combines weighted sub-progress parts into one overall value. Parts are added in order with
 * AddPart. Report feeds the current part and, once the value reaches 1, moves to the first part
 * still below 1. Progress is the weighted average completion across all parts.
 */
using System;
using JetBrains.Annotations;
using UniRx;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
	public class BaseCollectingProgressBehavior : MonoBehaviour, IPartingProgress
	{
		/// <summary>
		/// Holds the part being reported to; the default tuple means none has been chosen yet.
		/// </summary>
		private ValueTuple<BaseProgress, float, string> currentPartProgress;
		private readonly List<ValueTuple<BaseProgress, float, string>> partsProgress = new List<ValueTuple<BaseProgress, float, string>>();

		private ValueTuple<BaseProgress, float, string> PartProgress
		{
			get
			{
				// The parts are value tuples, as the library's were: an unset current part equals
				// the default, and the first part is picked then.
				if (currentPartProgress.Equals(default(ValueTuple<BaseProgress, float, string>)))
				{
					currentPartProgress = partsProgress.FirstOrDefault();
				}

				return currentPartProgress;
			}
			set => currentPartProgress = value;
		}

		private float SumWeightProgress => partsProgress.Sum(x => x.Item2);

		private float DoneWeight => partsProgress.Sum(x => x.Item1.Progress * x.Item2);

		/// <summary>
		/// Example: weights 1 and 3, the first done and the second at 0.5, give (1 + 1.5) / 4 =
		/// 0.625. With no parts, both sums are 0 and the float division gives NaN.
		/// </summary>
		public float Progress => DoneWeight / SumWeightProgress;

		public void Report(float value)
		{
			if (PartProgress.Item1 == null)
			{
				return;
			}
			
			// Values are stored as given, with no clamping to 0–1.
			PartProgress.Item1.Report(value);

			if (value >= 1f)
			{
				CompleteCurrentStep();
			}
		}

		public void AddPart(float weight, string partName)
		{
			partsProgress.Add(new ValueTuple<BaseProgress, float, string>(new BaseProgress(), weight, partName));
		}

		public void CompleteCurrentStep()
		{
			if (PartProgress.Item1 == null)
			{
				return;
			}

			PartProgress.Item1.Report(1f);
			// When every part is done this yields the default tuple, so the next read of
			// PartProgress returns the first part again.
			PartProgress = partsProgress.FirstOrDefault(x => x.Item1.Progress < 1f);
		}

		public void ResetProgress()
		{
			// Keeps the parts but zeroes them and clears the current part, so reporting restarts
			// at the first part.
			partsProgress.ForEach(x => x.Item1.Report(0f));
			currentPartProgress = default(ValueTuple<BaseProgress, float, string>);
		}

		public void ResetAll()
		{
			// Unlike ResetProgress, this also removes every part, so AddPart must be called again.
			currentPartProgress = default(ValueTuple<BaseProgress, float, string>);
			partsProgress.Clear();
		}

		public IProgress<float> GetCurretPart()
		{
			return PartProgress.Item1;
		}
	}
}
