// Namespaces that files import and that hold nothing used (yet): they must still exist in this assembly.
namespace ObvaRix.Mars.Engine.Models.Database
{
}

namespace ObvaRix.Mars.Engine.Core.Reducers.Disposables
{
}
