/*
 * Describes a named version with major, minor and patch numbers, formats it as text and compares
 * two versions.
 */
using System;
using UnityEngine;

namespace MeltaRa.Generic {
    [System.Serializable]
    public class VersionInformation {

        public string Name;
        public int Major = 1;
        public int Minor = 0;
        public int Patch = 0;

        public VersionInformation(  string name, int major, int minor, int patch ) {
            Name = name;
            Major = major;
            Minor = minor;
            Patch = patch;
        }

        /// <summary>
        /// For example, Name "App" with 1.2.3 gives "App 1.2.3".
        /// </summary>
        public override string ToString() {
            return string.Format("{0} {1}.{2}.{3}", Name, Major, Minor, Patch );
        }

        /// <summary>
        /// A loose match ignores Patch, so App 1.2.0 and App 1.2.5 match loosely but not strictly;
        /// Name uses ordinal, case-sensitive equality.
        /// </summary>
        public bool Match( VersionInformation other, bool looseMatch ) {
            if ( looseMatch )
                return other.Name == Name && other.Major == Major && other.Minor == Minor;
            return other.Name == Name && other.Major == Major && other.Minor == Minor && other.Patch == Patch;
        }

    }

} 
