/*
 * Three enums of named choices, each numbered from zero in the order written: fifteen animals,
 * four eye styles and three icon background styles.
 */
namespace MultiDocWebView.ApplicationClasses.ProgramHelpers
{
    public enum CuteAnimal
    {
        Cat, Dog, Fox, Bear, Panda, Bunny, Penguin, Frog, Pig, Koala, Hamster, Chick, Owl, Lion, Sheep
    }

    public enum EyeStyle
    {
        Auto, Round, Sparkle, Closed
    }

    public enum IconBackgroundStyle
    {
        GradientCircle, SolidCircle, None
    }
}
