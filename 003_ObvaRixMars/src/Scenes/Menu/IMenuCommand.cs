/*
 * Contract for menu actions that accept any number of untyped arguments.
 */
namespace ObvaRix.Mars.Scenes.Menu
{
    public interface IMenuCommand
    {
        void Execute(params object[] parameters);
    }
}
