// Stand-in for the RegSoftware trial/licence library (not served by any registry). The licence
// check stays in force: this stand-in never registers a copy, so getRunType always answers
// Unregistered, and no key, file, setting or date changes that.
using System;
using System.Security.Cryptography;
using System.Text;

namespace RegSoftware
{
    public class TrialMaker
    {
        public enum RunTypes { Unregistered, ServiceManualMode }

        readonly string softName;

        public TrialMaker(string softName, string softVersion, string regFilePath, string hideFilePath, string text, int identifier, int trialDays)
        {
            this.softName = softName;
        }

        /// <summary>The access granted to this copy; none while it is unregistered.</summary>
        public string Acceso { get; private set; }

        public string getAccessToSoftware(bool showDialog, string key)
        {
            return Acceso;
        }

        /// <summary>An id of this machine: a hash of its name, its user domain and the software.</summary>
        public string getDeviceId()
        {
            using (SHA256 sha = SHA256.Create())
            {
                byte[] hash = sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName + "|" + Environment.UserDomainName + "|" + softName));
                return BitConverter.ToString(hash, 0, 8).Replace("-", "");
            }
        }

        public void CompleteRegKey(byte[] key)
        {
        }

        public RunTypes getRunType()
        {
            return RunTypes.Unregistered;
        }
    }
}
