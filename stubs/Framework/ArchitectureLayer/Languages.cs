// Stand-in for the framework's languages layer (outside the project): the brick that knows the user's language.
namespace ArchitectureLayer.Languages
{
    public interface ILanguagesManager
    {
        /// <summary>The current language as a numeric culture id (LCID) in text, e.g. "1033".</summary>
        string GetCurrentLanguageId();
    }
}
