/*
 * Serializes a list of file-name and hash pairs as a Unity asset. GameData.GetCpkHash copies this
 * list into a dictionary keyed by file name, so each file name may appear only once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CpkVersionData : ScriptableObject
{
    [SerializeField]
    private List<Version> versions;
    public List<Version> Versions { get { return this.versions; } set { this.versions = value; } }

    [Serializable]
    public class Version
    {
        [SerializeField]
        private string fileName;
        [SerializeField]
        private string hash;
        
        /// <summary>
        /// Builds an entry in code; when the asset loads, Unity fills the two private fields
        /// through their SerializeField attributes.
        /// </summary>
        public Version(string fileName, string hash)
        {
            this.fileName = fileName;
            this.hash = hash;
        }

        public string FileName { get { return fileName; } set { fileName = value; } }
        public string Hash { get { return hash; } set { hash = value; } }
    }
}
