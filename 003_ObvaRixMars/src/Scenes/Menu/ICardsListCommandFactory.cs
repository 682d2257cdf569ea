/*
 * Contract for running a cards-list action for a single given weapon type.
 */
using ObvaRix.Mars.Models.Meta;

namespace ObvaRix.Mars.Scenes.Menu
{
    public interface ICardsListCommandFactory
    {
        void Execute(WeaponType weaponType);
    }
}
