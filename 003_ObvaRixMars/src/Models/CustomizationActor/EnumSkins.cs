/*
 * Declares a category enum, SkinType, plus one variant enum for each of its four categories: Body,
 * Head, Legs and Spray.
 */
namespace ObvaRix.Mars.Models.CustomizationActor
{
    public enum SkinType
    {
        Body,
        Head,
        Legs,
        Spray
    }

    public enum BodySkin
    {
        Pullover1,
        Pullover2,
        Pullover3,
        Jacket1,
        Jacket2,
        Jacket3,
        Shirt1,
        Shirt2,
        Shirt3,
        Shirt4,
        Shirt5,
        Shirt6,
        Shirt7,
        Shirt8,
        Shirt9,
        Shirt10,
        /// <summary>
        /// BodySkin, unlike the other three variant enums, has no Standart member.
        /// </summary>
        EvolveTechGreen
    }

    public enum HeadSkin
    {
        Head1a,
        Head1aBeard1,
        Head1aBeard2,
        Head1b,
        Head1bBeard1,
        Head1bBeard2,
        Head1c,
        Head1cBeard1,
        Head1cBeard2,
        Head2a,
        Head2aBeard1,
        Head2aBeard2,
        Head2aBeard3,
        Head2b,
        Head2bBeard1,
        Head2bBeard2,
        Head2bBeard3,
        Head2c,
        Head2cBeard1,
        Head2cBeard2,
        Head2cBeard3,
        Head3a,
        Head3aBeard1,
        Head3aBeard2,
        Head3aBeard3,
        Head3b,
        Head3bBeard1,
        Head3bBeard2,
        Head3bBeard3,
        Head3c,
        Head3cBeard1,
        Head3cBeard2,
        Head3cBeard3,
        /// <summary>
        /// Standart is the last member in each enum that has it, so its number differs per enum: 33
        /// here, 3 in LegsSkin and 6 in SpraySkin; cast values never map across these enums.
        /// </summary>
        Standart
    }

    public enum LegsSkin
    {
        Legs1,
        Legs2,
        Legs3,
        Standart
    }

    public enum SpraySkin
    {
        Spray1,
        Spray2,
        Spray3,
        Spray4,
        Spray5,
        Spray6,
        Standart
    }
}
