/*
 * Declares the fixed choices used in the Editor namespace for fonts, edit commands, positions,
 * integral and composite signs, decorations and bracket shapes. No enum here assigns explicit
 * values, so each member's number is its zero-based position in its list.
 */
namespace Editor
{
    public enum FontType
    {
        SystemDefault, STIXGeneral, STIXIntegralsD, STIXIntegralsSm, STIXNonUnicode, STIXSizeThreeSym, STIXSizeTwoSym, STIXVariants, STIXSizeFourSym, STIXIntegralsUpSm, STIXSizeOneSym, STIXIntegralsUpD, STIXIntegralsUp, STIXSizeFiveSym,
        Segoe, Arial, SimSun
    }

    public enum CommandType
    {
        None, Text, ShowBox, HideBox, SquareRoot, nRoot, DivRegular, DivSlanted, DivHorizontal, LeftBracket, RightBracket, LeftRightBracket, Sub, Super, SubAndSuper, SignComposite
    }

    public enum Position
    {
        None, Middle, Top, Bottom, Left, Right, Sub, Super, SubSuper, BottomTop
    }

    public enum IntegralType
    {
        Integral, DoubleIntegral, TripleIntegral, ContourIntegral, SurfaceIntegral, VolumeIntegral, ClockContourIntegral, AntiClockContourIntegral
    }

    /// <summary>
    /// The integral names repeat IntegralType's members in the same order but come after five
    /// others, so their numbers are offset by 5. IntegralType.Integral is 0 while
    /// SignCompositeSymbol.Integral is 5, so an int cast from one enum to the other lands on a
    /// different member.
    /// </summary>
    public enum SignCompositeSymbol
    {
        Sum, Product, CoProduct, Intersection, Union,
        Integral, DoubleIntegral, TripleIntegral, ContourIntegral, SurfaceIntegral, VolumeIntegral, ClockContourIntegral, AntiClockContourIntegral
    }

    public enum DecorationType
    {
        Tilde, Hat, Parenthesis, Tortoise, RightArrow, LeftArrow, DoubleArrow, RightHarpoonUpBarb, LeftHarpoonUpBarb, RightHarpoonDownBarb, LeftHarpoonDownBarb, Bar, DoubleBar, StrikeThrough, Cross, RightCross, LeftCross
    }

    public enum HorizontalBracketSignType
    {
        TopCurly, BottomCurly, ToSquare, BottomSquare
    }

    public enum BracketSignType
    {
        LeftRound, RightRound, LeftCurly, RightCurly, LeftSquare, RightSquare, LeftAngle, RightAngle, LeftBar, RightBar, LeftSquareBar, RightSquareBar, LeftDoubleBar, RightDoubleBar, LeftCeiling, RightCeiling, LeftFloor, RightFloor
    }
}
