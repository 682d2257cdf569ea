/*
 * Wraps a Wave for WaveReducer, which ignores the action when Wave is null.
 */
using System;
using ObvaRix.Mars.Engine.Models;

namespace ObvaRix.Mars.Engine.Core.Actions
{
    public class WaveAction : Action
    {
        public WaveAction(Wave wave)
        {
            Wave = wave;
        }

        public Wave Wave { get; private set; }
    }
}
