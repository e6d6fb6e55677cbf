/*
 * Holds a private list of IResist objects, which the constructor creates empty and no member
 * exposes.
 */
using System.Collections.Generic;

namespace Core.Shared.GameLogic.Aspects
{
    public class ResistsContainer
    {
        private List<IResist> resists;
        
        public ResistsContainer()
        {
            resists = new List<IResist>();
            
        }
    }
}
