// Stand-in for the maker's shared library, and for a Windows service's security descriptor:
// the access rules are kept as SDDL text in the service's registry key, under Security.
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.AccessControl;
using System.Security.Principal;

namespace Daybreak.Win32
{
    public class WindowsServiceSecurity
    {
        [Flags]
        public enum ServiceAccessRights
        {
            SERVICE_QUERY_CONFIG = 0x1,
            SERVICE_QUERY_STATUS = 0x4,
            SERVICE_ENUMERATE_DEPENDENTS = 0x8,
            SERVICE_START = 0x10,
            SERVICE_STOP = 0x20,
            SERVICE_INTERROGATE = 0x80,
        }

        public class ServiceAccessRule
        {
            private readonly IdentityReference _identity;
            private readonly ServiceAccessRights _rights;
            private readonly AccessControlType _type;

            public ServiceAccessRule(IdentityReference identity, ServiceAccessRights rights, AccessControlType type)
            {
                _identity = identity;
                _rights = rights;
                _type = type;
            }

            /// <summary>
            /// The rule as an SDDL access control entry, e.g. "(A;;0x9d;;;S-1-5-11)".
            /// </summary>
            internal string ToSddl()
            {
                var kind = _type == AccessControlType.Allow ? "A" : "D";
                return $"({kind};;0x{(int)_rights:x};;;{_identity.Value})";
            }
        }

        private readonly string _serviceName;
        private readonly List<ServiceAccessRule> _rules = new List<ServiceAccessRule>();

        public WindowsServiceSecurity(string serviceName)
        {
            _serviceName = serviceName;
        }

        public void AddAccessRule(ServiceAccessRule rule)
        {
            _rules.Add(rule);
        }

        /// <summary>
        /// Writes the rules to the service's key; does nothing when the service does not exist.
        /// </summary>
        public void Persist()
        {
            using (var service = Registry.LocalMachine.OpenSubKey(ServiceControlManager.ServicesKey + _serviceName, writable: true))
            {
                if (service == null)
                {
                    return;
                }
                using (var security = service.CreateSubKey("Security"))
                {
                    security.SetValue("Security", "D:" + string.Concat(_rules.Select(rule => rule.ToSddl())));
                }
            }
        }
    }
}
