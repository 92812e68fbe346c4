/*
 * Categories of a script archive by what it contains, numbered 0 to 3.
 */
namespace PribeTo.SimsMods.Enums
{
    public enum ScriptCategoriesEnum
    {
        RequiresExtraction, //в архиве лежит .package
        NormalScript,       //в архиве лежит .py или .pyo
        IncorrectContents,  //ни того, ни другого
        Indefined
    }
}
