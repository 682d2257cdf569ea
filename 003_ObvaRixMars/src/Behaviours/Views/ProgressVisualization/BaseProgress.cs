/*
 * Stores the last reported value as Progress, without clamping or notifying anyone.
 */
using System;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
	public class BaseProgress : IProgress<float>
	{
		public virtual float Progress { get; private set; }

		public virtual void Report(float value)
		{
			Progress = value;
		}
	}
}
