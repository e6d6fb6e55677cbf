/*
 * Holds a tutorial type and state in public fields, with inProgress starting false.
 */
namespace UI.UGUI
{
    public class TutorialPartInfo
    {
        public TutorialType type;
        public TutorialState state;
        public bool inProgress;
        
        public TutorialPartInfo(TutorialType tutorType, TutorialState tutorState)
        {
            type = tutorType;
            state = tutorState;
            inProgress = false;
        }
    }
}
