// GetBonusHelper names this namespace and uses nothing from it.
namespace Orion.Data
{
}
