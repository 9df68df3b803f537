/// <summary>
/// Tutorial progress: off, on, then five bridge steps numbered two to six.
/// </summary>
public enum TutorialSteps 
{
	TUTORIAL_OFF = 0,
	TUTORIAL_ON = 1,
	TUTORIAL_BRIDGE_1 = 2,
	TUTORIAL_BRIDGE_2 = 3,
	TUTORIAL_BRIDGE_3 = 4,
	TUTORIAL_BRIDGE_4 = 5,
	TUTORIAL_BRIDGE_5 = 6
};
