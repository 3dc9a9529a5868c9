/*
 * Certificate policy that SuperServerConnector installs for the whole process; ServicePointManager
 * consults it for server certificates, and returning false makes the HTTPS request fail.
 */
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;

namespace daldavel.XMLRouteClient {
        public class MyCertificateValidation : ICertificatePolicy {
                public bool CheckValidationResult(ServicePoint sp, X509Certificate cert, WebRequest request, int problem) {
                        // accept only certificates without validation problems
                        return problem == 0;
                }
        }
}
