// Stand-in for the DPOF reader library (DpofLibrary.Reader) that 004's JobInput uses to take an
// order from a memory card's AUTPRINT.MRK. No package serves it; this reads the file itself, with
// only the members JobInput calls.
//
// An AUTPRINT.MRK is text in sections: one [HDR], then one [JOB] per print. A line is
// "KEY SUB = value [-ATR attribute]"; quoted values are unquoted; "<IMG SRC = "path">" names the
// image, relative to the folder of the MRK file. What each member reads:
//   GetOrderID  [HDR] USR NAM      GetComment [HDR] USR CMT
//   GetPrintCh  PRT PCH of the first job that has one (0 when none)
//   job data    IMG SRC (folder and file name), PRT QTY (copies, 1 when absent),
//               CFG DSC (date/text stamp), CFG CVP1 / CFG CVP2 (comment lines)
// Index-print jobs (PRT TYP = IDX) are no prints of their own and are left out.
namespace DpofLibrary
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary> One print of the order. </summary>
    public class JobData
    {
        public string strInFilePath = string.Empty;
        public string strImageFileName = string.Empty;
        public long nPrintCount = 1;
        public string strDscDate = string.Empty;
        public string strCVP1 = string.Empty;
        public string strCVP2 = string.Empty;
    }

    public class Reader
    {
        private static readonly Regex _imageSource = new Regex("^<\\s*IMG\\s+SRC\\s*=\\s*\"?([^\">]*)\"?\\s*>$", RegexOptions.IgnoreCase);
        private static readonly Regex _entry = new Regex("^([A-Z]{3}\\s+[A-Z0-9]{3,4})\\s*=\\s*(\"[^\"]*\"|[^-\\s][^\\s]*)?\\s*(.*)$", RegexOptions.IgnoreCase);

        private Dictionary<string, string> _header = new Dictionary<string, string>();
        private List<Dictionary<string, string>> _jobs = new List<Dictionary<string, string>>();

        /// <summary> Reads the file: 0 when it is a DPOF order, -1 when it cannot be read, -2 when it has no [HDR]. </summary>
        public int Open(string in_path)
        {
            Close();
            string[] lines;
            try
            {
                lines = File.ReadAllLines(in_path, Encoding.Default);
            }
            catch (Exception)
            {
                return -1;
            }

            string folder = Path.GetDirectoryName(Path.GetFullPath(in_path));
            Dictionary<string, string> section = null;
            bool hasHeader = false;
            foreach (string raw in lines)
            {
                string line = raw.Trim();
                if (line.Length == 0 || line.StartsWith(";"))
                {
                    continue;
                }
                if (line.StartsWith("["))
                {
                    string name = line.Trim('[', ']').Trim().ToUpperInvariant();
                    hasHeader |= ("HDR" == name);
                    section = ("HDR" == name) ? _header : ("JOB" == name) ? new Dictionary<string, string>() : null;
                    if ("JOB" == name)
                    {
                        _jobs.Add(section);
                    }
                    continue;
                }
                if (section == null)
                {
                    continue;
                }

                Match m = _imageSource.Match(line);
                if (m.Success)
                {
                    if (!section.ContainsKey("IMG SRC"))
                    {
                        section["IMG SRC"] = Path.GetFullPath(Path.Combine(folder, m.Groups[1].Value.Replace('/', Path.DirectorySeparatorChar)));
                    }
                    continue;
                }
                m = _entry.Match(line);
                if (m.Success)
                {
                    string key = Regex.Replace(m.Groups[1].Value.ToUpperInvariant(), "\\s+", " ");
                    section[key] = m.Groups[2].Value.Trim('"');
                }
            }

            if (!hasHeader)
            {
                Close();
                return -2;
            }
            _jobs.RemoveAll(j => !j.ContainsKey("IMG SRC") || "IDX".Equals(Value(j, "PRT TYP"), StringComparison.OrdinalIgnoreCase));
            return 0;
        }

        public string GetOrderID()
        {
            return Value(_header, "USR NAM");
        }

        public string GetComment()
        {
            return Value(_header, "USR CMT");
        }

        public long GetPrintCh()
        {
            long channel;
            string text = _jobs.Select(j => Value(j, "PRT PCH")).FirstOrDefault(v => v.Length != 0);
            return long.TryParse(text, out channel) ? channel : 0;
        }

        public int GetJobCount()
        {
            return _jobs.Count;
        }

        public JobData GetJobData(int in_index)
        {
            var job = _jobs[in_index];
            string image = job["IMG SRC"];
            long copies;
            return new JobData
            {
                strInFilePath = Path.GetDirectoryName(image),
                strImageFileName = Path.GetFileName(image),
                nPrintCount = long.TryParse(Value(job, "PRT QTY"), out copies) ? copies : 1,
                strDscDate = Value(job, "CFG DSC"),
                strCVP1 = Value(job, "CFG CVP1"),
                strCVP2 = Value(job, "CFG CVP2"),
            };
        }

        public void Close()
        {
            _header = new Dictionary<string, string>();
            _jobs = new List<Dictionary<string, string>>();
        }

        private static string Value(Dictionary<string, string> in_section, string in_key)
        {
            string value;
            return in_section.TryGetValue(in_key, out value) ? value : string.Empty;
        }
    }
}
