using System.Linq;

namespace GooglePlayGames.BasicApi
{
    /// <summary>
    /// Represents the different ways achievement data can be provided to
    /// the caller.
    /// </summary>
    public enum DataSource {
      /// <summary>
      /// Prefer to load data from cache, using network if the cache has no data.
      /// Network data will update the data in cache.
      /// </summary>
      ReadCacheOrNetwork = 0,

      /// <summary>
      /// Ignore cached data and load from the network. Network data will update
      /// the data in cache.
      /// </summary>
      ReadNetworkOnly = 1
    }
}
