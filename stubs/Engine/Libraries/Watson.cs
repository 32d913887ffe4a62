// Stand-in for the IBM Watson SDK: the project only imports this namespace and uses none of it.
namespace IBM.Watson.DataModels.FullFidelity
{
    public static class NamespaceMarker { }
}
