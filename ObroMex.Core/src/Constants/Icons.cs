using ObroMex.Core.Infra;

namespace ObroMex.Core.Constants
{
    /// <summary>
    /// Copies AppConsts.IconVectors.Cow; as a const, callers embed its value.
    /// </summary>
    public static class Icons
    {
        public const string COW = AppConsts.IconVectors.Cow;
    }
}
