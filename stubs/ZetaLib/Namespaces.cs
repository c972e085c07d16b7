// Stand-in for ZetaLib (the maker's library, which can't be had here): namespaces that the client
// imports but takes no type from.
namespace ZetaLib.Core.Net
{
}

namespace ZetaLib.Windows.Dialogs
{
}

namespace ZetaLib.Core.Diagnostics
{
}
