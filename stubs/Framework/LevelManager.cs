// Replacement of the framework's LevelManager namespace: the genealogy-level tools (LevelTools).
// Only the members GarraVo calls. No level is cached here (every read goes to the database), so there is
// no cache to mark dirty.
using Shared;

namespace LevelManager
{
    public class LevelTools
    {
        #region Constructor
        public LevelTools(ref Tools roTools) { }
        #endregion

        #region Cache
        /// <summary>Marks the cached genealogy levels dirty; none is cached, so nothing is left to reload.</summary>
        public void MakeCacheDirty()
        {
        }
        #endregion
    }
}
