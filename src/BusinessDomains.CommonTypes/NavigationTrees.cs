/*
 * Declares the contract that records one audit entry when a navigation tree's items change.
 */
namespace Reliable.BusinessDomains.NavigationTrees
{
    public interface INavigationTreeItemAuditLogger
    {
        void TreeItemsUpdated(int treeId);
    }
}
