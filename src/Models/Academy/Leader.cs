/*
 * Holds a leader profile: names, city, avatar, story, level, badge, profession and lists of photos
 * and videos. It has no JSON mapping attributes.
 */
using System.Collections.Generic;
using FFImageLoading.Forms;

namespace TorvoNex.Models.Academy
{
    public class Leader
    {
        public string Name { get; set; }
        public string Full_Name { get; set; }
        public string City { get; set; }
        public string Avatar { get; set; }
        public List<string> Photos { get; set; }
        public string Story { get; set; }
        public string Level { get; set; }
        public string Badge { get; set; }
        public string Profesion { get; set; }
        public List<string> Videos { get; set; }
    }
}
