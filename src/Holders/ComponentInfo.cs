/*
 * Pairs an OptionKind with a Version in a mutable holder; both keep their default values until
 * they are assigned through the properties.
 */
using System;

namespace Holders {
    internal class ComponentInfo {
        private OptionKind _Type;
        private Version _Version;

        public ComponentInfo() {
        }

        public OptionKind Type {
            get {
                return _Type;
            }
            set {
                _Type = value;
            }
        }

        public Version Version {
            get {
                return _Version;
            }
            set {
                _Version = value;
            }
        }
    }
}
