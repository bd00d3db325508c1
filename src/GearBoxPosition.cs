/// <summary>
/// Gear lever positions numbered 0 to 8, with three separate neutral slots between gear pairs.
/// </summary>
public enum GearBoxPosition
{
    Reverse = 0,
    FirstGear = 1,
    NeturalFirstRev = 2,
    NeutralSecondThird = 3,
    SecondGear = 4,
    ThirdGear = 5,
    NeutralFourthFifth = 6,
    FourthGear = 7,
    FifthGear = 8,
}
