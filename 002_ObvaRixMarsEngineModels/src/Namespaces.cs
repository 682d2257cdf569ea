// Namespaces that files import and that hold nothing used (yet): they must still exist.
namespace ObvaRix.Mars.Engine.Models.World.Actors
{
}
