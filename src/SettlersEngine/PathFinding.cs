using System;

namespace SettlersEngine
{
    /// <typeparam name="TUserContext">A user context that gets passed to aid in determining walkability of a node.  This allows for context-sensitive walkability.</typeparam>
    public interface IPathNode<TUserContext>
    {
        /// <summary>
        /// The context is passed in, so one node can be walkable in one context and blocked in
        /// another.
        /// </summary>
        bool IsWalkable(TUserContext inContext);
    }

    public interface IIndexedObject
    {
        /// <summary>
        /// Index can be both read and written through the interface.
        /// </summary>
        int Index { get; set; }
    }
}
