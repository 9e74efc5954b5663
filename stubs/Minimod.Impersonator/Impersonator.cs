// Stand-in for Minimod.Impersonator: Windows sign-in is not available here, so the code runs as
// the current user. The constructor takes the credentials and Dispose ends the scope.
using System;

namespace Minimod.Impersonator
{
    public class Impersonator : IDisposable
    {
        public Impersonator(string userName, string domainName, string password)
        {
        }

        public void Dispose()
        {
        }
    }
}
