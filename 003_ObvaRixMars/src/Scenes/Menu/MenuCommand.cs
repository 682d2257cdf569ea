/*
 * Wraps command execution so that any exception thrown by a subclass's Run is caught and handed to
 * WxLogger.W instead of propagating to the caller.
 */
using System;
using ObvaRix.Mars.Util;

namespace ObvaRix.Mars.Scenes.Menu
{
    public abstract class MenuCommand : IMenuCommand
    {
        public void Execute(params object[] parameters)
        {
            try
            {
                Run(parameters);
            }
            catch (Exception ex)
            {
                WxLogger.W(ex);
            }
        }

        public abstract void Run(params object[] parameters);
    }
}
