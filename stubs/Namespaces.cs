// Compiled into the game assembly. SQLite4Unity3d is sqlite-net packed for Unity: the game uses the
// sqlite-net-pcl package instead. The PlayFab SDK is not served; GoldHelper names its namespaces and
// uses nothing from them, so they are declared empty here.
global using SQLite;

namespace SQLite4Unity3d { }
namespace PlayFab { }
namespace PlayFab.Json { }
namespace PlayFab.ClientModels { }
namespace PlayFab.CloudScriptModels { }
