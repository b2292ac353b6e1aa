// Small working replacement for the SM.Media M3U8 playlist parser: every line that is not blank
// and is not a tag or comment ('#') is a playlist entry, kept as written.
using System;
using System.Collections.Generic;
using System.IO;

namespace SM.Media.M3U8
{
    public class M3U8Parser
    {
        private readonly List<M3U8Uri> _playlist = new List<M3U8Uri>();

        public IEnumerable<M3U8Uri> Playlist
        {
            get { return _playlist; }
        }

        public void Parse(Uri baseUrl, TextReader reader)
        {
            _playlist.Clear();

            string line;

            while ((line = reader.ReadLine()) != null)
            {
                line = line.Trim();

                if (line.Length > 0 && !line.StartsWith("#"))
                {
                    _playlist.Add(new M3U8Uri { Uri = line });
                }
            }
        }

        public class M3U8Uri
        {
            public string Uri { get; set; }
        }
    }
}
