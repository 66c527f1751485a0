// Stand-in for the framework's safety parameters (outside the project).
namespace DD.FM.Architecture.SafetyParams
{
    public enum ePopupButtonType
    {
        TYPE1,
        NO_BUTTONS,
        Default
    }

    public enum eSafetyType
    {
        DANGER,
        SafetyDanger
    }
}
