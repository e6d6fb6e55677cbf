/*
 * Attachment points for effects, grouped by hundreds: Root is 0, body 100s, gun 200, head 300s,
 * over-head 400, and the hands 500 and 600.
 */
using System;

namespace Core.Visual.Particles
{

    
    [Serializable]
    public enum FxTransformType
    {
        Root      = 0,
        
        Body      = 100,
        BodyBone  = 101,
        
        Gun       = 200,
        
        Head      = 300,
        HeadBone  = 301,
        
        OverHead  = 400,
        
        LeftHandBone = 500,
        
        RightHandBone = 600,
    }
}
