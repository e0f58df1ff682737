// Replacement of the framework's LevelManager namespace: the genealogy-level tools (LevelTools).
// Only the members GarraVo calls; those no job reaches throw NotImplementedException.
using System;
using Shared;

namespace LevelManager
{
    public class LevelTools
    {
        #region Constructor
        public LevelTools(ref Tools roTools) { }
        #endregion

        #region Cache
        /// <summary>Marks the cached genealogy levels dirty so the next read reloads them.</summary>
        public void MakeCacheDirty()
        {
            throw new NotImplementedException();
        }
        #endregion
    }
}
