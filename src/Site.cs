using System;

namespace Profiles4Lync
{
    /// <summary>
    /// One sign-in profile. It is stored as one comma-separated line in the settings Site1 to
    /// Site40 and in exported files: Name,Address,Username,Password,ManualDNS,IntUrl,ExtUrl.
    /// </summary>
    public class Site
    {
        public string Name { get; set; }
        public string Address { get; set; }
        public string Username { get; set; }
        public string Password { get; set; }
        public bool ManualDNS { get; set; }
        public string IntUrl { get; set; }
        public string ExtUrl { get; set; }

        /// <summary>
        /// Fields missing from the line are read as empty, and ManualDNS as false, so "," is the
        /// empty profile.
        /// </summary>
        public Site(string line)
        {
            string[] fields = line.Split(',');
            Name = Field(fields, 0);
            Address = Field(fields, 1);
            Username = Field(fields, 2);
            Password = Field(fields, 3);
            ManualDNS = Field(fields, 4) == Boolean.TrueString;
            IntUrl = Field(fields, 5);
            ExtUrl = Field(fields, 6);
        }

        public string ConvertToString()
        {
            return String.Join(",", Name, Address, Username, Password, ManualDNS.ToString(), IntUrl, ExtUrl);
        }

        private static string Field(string[] fields, int index)
        {
            return index < fields.Length ? fields[index] : String.Empty;
        }
    }
}
