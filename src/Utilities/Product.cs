/*
 * Carries data about one installed product; ToString shows only its version, for example 1.2.0.0.
 */
using System;

namespace DorreRel.Utilities {

    public class Product {
        public Version Version { get; set; }
        public string Name { get; set; }
        public String UninstallString { get; set; }
        public String UninstallArgs { get; set; }
        public String BundleId { get; set; }
        public String Location { get; set; }
        public PackageType PackageType { get; set; }

        public override string ToString() {
            // Version must be set, since it is dereferenced without a check.
            return this.Version.ToString();
        }
    }

}
