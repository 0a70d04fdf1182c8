using System;

namespace ObroMex.Core.Infra
{
    /// <summary>
    /// A general utility for providing indexers on types that can't have their own (such as XAML).
    /// </summary>
    /// <typeparam name="ValuePair">The type to be indexed.</typeparam>
    public class IndexerProvider<ValuePair, KeyPair>
    {
        /// <summary>
        /// Called on every indexer read; nothing is cached.
        /// </summary>
        private readonly Func<KeyPair, ValuePair> _indexerAction;

        /// <summary>
        /// Provides indexing capabilities for a type which needs an indexer in XAML
        /// </summary>
        /// <param name="indexerAction">Action to perform when queried for an index.</param>
        public IndexerProvider(Func<KeyPair, ValuePair> indexerAction) => _indexerAction = indexerAction;

        /// <summary>
        /// Accesses the indexer.
        /// </summary>
        /// <param name="index">Index to use for pulling data.</param>
        public ValuePair this[KeyPair index] => _indexerAction(index);
    }
}
