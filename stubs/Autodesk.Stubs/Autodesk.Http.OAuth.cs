// Plain stand-in for the maker's Autodesk.Http.OAuth library: the sign-in service is not rebuilt here, and
// the client only holds the factory.
namespace Autodesk.Http.OAuth
{
    /// <summary>
    /// Creates the signers that add OAuth2 credentials to requests.
    /// </summary>
    public interface IOAuth2RequestSignerFactory
    {
    }

    /// <summary>
    /// A plain stand-in that signs nothing.
    /// </summary>
    public class OAuth2RequestSignerFactory : IOAuth2RequestSignerFactory
    {
    }
}
