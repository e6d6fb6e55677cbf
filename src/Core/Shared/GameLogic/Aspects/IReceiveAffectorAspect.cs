namespace Core.Shared.GameLogic.Aspects
{
    using global::Core.Shared.GameLogic.Configures;
using global::Core.Shared.GameLogic.GameObjects;
using System;
using System.Collections.Generic;

    using global::Shared.Models;
    using global::Core.Shared.Factories;
    
    using global::Shared.UnityHelpers.NetworkExtension;

    /// <summary>
    /// Networked contract for an object that receives affectors. It has callbacks for adding and
    /// removing affectors and an enumeration of their configs.
    /// </summary>
    public interface IReceiveAffectorAspect : INetworkAspect, ISerializer, global::Core.GameLogic.IReleasable
    {
        Action<IAffector> OnAddAffector    { get; set;  }
        Action<IAffector> OnRemoveAffector { get; set; }

        /// <summary>
        /// Returns an Int32 count for each AffectorConfig, so one config may be present more than
        /// once.
        /// </summary>
        Int32 CountOfAffectors(AffectorConfig affectorConfig);

        IEnumerable<AffectorConfig> AffectorsEnumerable { get; }
    }
}
