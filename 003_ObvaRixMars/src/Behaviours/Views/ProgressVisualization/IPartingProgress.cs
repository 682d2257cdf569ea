using System;
using System.Runtime.CompilerServices;
using UniRx;

namespace ObvaRix.Mars.Behaviours.Views.ProgressVisualization
{
	public interface IPartingProgress : IProgress<float>
	{
		void AddPart(float weight, string partName);
		void CompleteCurrentStep();
		void ResetProgress();
		void ResetAll();
		IProgress<float> GetCurretPart();
	}

	/// <summary>
	/// Null-tolerant wrappers, so callers can pass a progress reporter that may not exist.
	/// </summary>
	public static class PartingProgressExtentions
	{
		public static void SafeAddPart(this IPartingProgress partingProgress, float weight, string name)
		{
			partingProgress?.AddPart(weight, name);
		}

		public static void SafeCompleteCurrentStep(this IPartingProgress partingProgress)
		{
			partingProgress?.CompleteCurrentStep();
		}

		public static void SafeResetAll(this IPartingProgress partingProgress)
		{
			partingProgress?.ResetAll();
		}
	}
}
