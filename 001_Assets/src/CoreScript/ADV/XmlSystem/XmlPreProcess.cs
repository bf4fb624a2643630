/*
 * Turns a scenario text file into a list of script lines. SetImportTxt reads the file, drops empty
 * lines and, if asked, the XML and Scene wrapper lines, and records FILETAG and SUBTITLE values.
 * It expands shorthand <?NAME args?> instructions through SetPreProcess into control Cut blocks,
 * lets each registered hook see the remaining lines, and stamps each typed Cut opening tag with
 * its line number, file tag and subtitle. GetXmlTags2 splits the tokens for both paths.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using UnityEngine;

using TextAsset = UnityEngine.TextAsset;

namespace CoreSystem.AdvSystem
{
    public class XmlPreProcess
    {
        /// <summary>
        /// Characters trimmed from both ends of ordinary lines before they are stored.
        /// </summary>
        private static char[] WhiteSpaceDelimiters =
        {
                '\x0009',
                '\x000A',
                '\x000B',
                '\x000C',
                '\x000D',
                '\x0020',
                '\x00a0',
                '\x2000',
                '\x2001',
                '\x2002',
                '\x2003',
                '\x2004',
                '\x2005',
                '\x2006',
                '\x2007',
                '\x2008',
                '\x2009',
                '\x200A',
                '\x200B',
                '\xFEFF'
        };


        private int m_importCount;
        public bool logOutEnable = false;
        private List<XmlPrePostProcessBass> _xmlPreProcess;
        public XmlPreProcess(List<XmlPrePostProcessBass> p)
        {
            _xmlPreProcess = p;
        }


        /// <summary>
        /// Quotes are removed first. The line then matches only if it holds &lt;?, ?&gt; and &lt;?
        /// directly followed by the given name, checked as plain text. The result is the whole
        /// quote-free line followed by its space-separated arguments, so &lt;?GOTO start ch2?&gt;
        /// gives [line, start, ch2] and an ss.Length of 2 means one argument. No match gives an
        /// empty array, and arguments cannot contain spaces even inside quotes.
        /// </summary>
        public static string[] GetXmlTags2(string str, string regex)
        {
            var stlist = new List<string>();
            str = str.Replace("\"", "");
            if (str.Contains("<?") && str.Contains("?>") && str.Contains("<?" + regex))
            {
                stlist.Add(str);
                string[] stmp = str.Replace("<?" + regex, "").Replace("?>", "").Trim().Split(' ');
                for (int i = 0; i < stmp.Length; i++)
                {
                    if (!string.IsNullOrEmpty(stmp[i]))
                    {
                        stlist.Add(stmp[i].Trim());
                    }
                }

            }
            return stlist.ToArray();
        }


        /// <summary>
        /// Loose form for the hooks: strips &lt;? and ?&gt;, keeps quotes, and packs the non-empty
        /// tokens, tag name first, into an array of at least ten slots with nulls after them;
        /// &lt;?FOO a b?&gt; yields FOO, a, b, then nulls. A line without both markers returns ten
        /// nulls.
        /// </summary>
        public static string[] GetXmlTags2(string str)
        {
            string[] mtmp = new string[10];
            if (str.Contains("<?") && str.Contains("?>"))
            {
                string[] stmp = str.Replace("<?", "").Replace("?>", "").Trim().Split(' ');
                System.Array.Resize(ref mtmp, System.Math.Max(mtmp.Length, stmp.Length));
                int c = 0;
                for (int i = 0; i < stmp.Length; i++)
                {
                    if (!string.IsNullOrEmpty(stmp[i]))
                    {
                        mtmp[c] = stmp[i].Trim();
                        c++;
                    }
                }

            }
            return mtmp;
        }




        /// <summary>
        /// fn is read whole as a file path; when hsk is set, the XML declaration and Scene open and
        /// close lines are dropped, leaving only body lines in preline.
        /// </summary>
        public void SetImportTxt(string fn, List<string> preline, bool hsk, int now, int max)
        {
            int readLinCut = 0;
            var fileName = "";
            var mess = "";
            var nodes = File.ReadAllLines(fn);
            var line = "";

            for (int idx = 0; idx < nodes.Length; idx++)
            {
                line = nodes[idx];
                // One-based line number, later written into Cut tags as cutLine.
                readLinCut = idx + 1;
                if (!string.IsNullOrEmpty(line))
                {

                    if (hsk && (line.Contains("<?xml") || line.Contains("<Scene") || line.Contains("</Scene")))
                    {
                        continue;
                    }

                    // Any line containing a comment opener is kept whole and trimmed, and skips
                    // all further handling, even if it also holds an instruction.
                    if (line.Contains("<!--"))
                    {
                        preline.Add(line.Trim());
                        continue;
                    }


                    var ss = GetXmlTags2(line, "FILETAG");
                    if (ss.Length != 0)
                    {
                        if (ss.Length > 1)
                        {
                            // The file tag carries a trailing semicolon into later Cut tags; a
                            // FILETAG or SUBTITLE line without an argument is still dropped and
                            // keeps the previous value.
                            fileName = ss[1] + ";";
                        }
                        continue;
                    }



                    ss = GetXmlTags2(line, "SUBTITLE");
                    if (ss.Length != 0)
                    {
                        if (ss.Length > 1)
                        {
                            mess = ss[1];
                        }
                        continue;
                    }


                    if (SetPreProcess(line, preline))
                    {
                        continue;
                    }



                    //“也给其他XML扩充机会”[2019-07-02]
                    if (_xmlPreProcess != null)
                    {
                        // Every hook runs on the line; their results are ignored, and the line
                        // then goes on to the Cut and plain-line handling.
                        for (int i = 0; i < _xmlPreProcess.Count; i++)
                        {
                            _xmlPreProcess[i].OnProcess(GetXmlTags2(line), preline);
                        }
                    }

                    if (line.Contains("<Cut type="))
                    {
                        var str = string.Format("<Cut cutLine=\"{0}\" filetag=\"{1}\" subtitle=\"{2}\"", readLinCut, fileName, mess);
                        preline.Add(line.Replace("<Cut", str));
                        continue;
                    }

                    preline.Add(line.Trim(WhiteSpaceDelimiters));
                    continue;
                }
            }
        }




        /// <summary>
        /// Checks the line against each shorthand tag in turn. On the first match it appends a
        /// control Cut block and returns true, even when the argument count fits no case and the
        /// block is empty; false means no shorthand tag was found.
        /// </summary>
        public bool SetPreProcess(string str, List<string> preline)
        {
            var ss = GetXmlTags2(str, "QUIT");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                preline.Add("<JumpLabel name=\"QUIT\"/>");
                // QUIT jumps to the QUIT label and adds a JumpOption only when exactly one
                // argument follows.
                if (ss.Length == 2)
                {
                    preline.Add("<JumpOption name=\"{0}\"/>".Params(ss[1]));
                }
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "LABEL");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                if (ss.Length > 1)
                {
                    preline.Add("<LabelName name=\"{0}\"/>".Params(ss[1]));
                }
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "IF");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                // IF takes a function and a label, plus an optional test value; <?IF check end?>
                // gives <PreEvent func="check" arg="" label="end"/>.
                switch (ss.Length)
                {
                    case 3: preline.Add(string.Format("<PreEvent func=\"{0}\" arg=\"\" label=\"{1}\"/>", ss[1], ss[2])); break;
                    case 4: preline.Add(string.Format("<PreEvent func=\"{0}\" arg=\"\" label=\"{1}\" test=\"{2}\"/>", ss[1], ss[2], ss[3])); break;
                }
                preline.Add("</Cut>");
                return true;
            }



            ss = GetXmlTags2(str, "EXEC");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                switch (ss.Length)
                {
                    case 2: preline.Add("<PreEvent func=\"{0}\" arg=\"\"/>".Params(ss[1])); break;
                }
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "SUBTITLE");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                preline.Add("<SubSaveTitle name=\"{0}\"/>".Params(ss[1]));
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "GOTO");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                // GOTO takes a label and an optional file, emitted as JumpLabel then JumpFile.
                switch (ss.Length)
                {
                    case 2: preline.Add("<JumpLabel name=\"{0}\"/>".Params(ss[1])); break;
                    case 3:
                        preline.Add("<JumpLabel name=\"{0}\"/>".Params(ss[1]));
                        preline.Add("<JumpFile name=\"{0}\"/>".Params(ss[2]));
                        break;
                }
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "GOSUB");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                // GOSUB is a GOTO preceded by ControlCall type 1, and RETURN emits ControlCall
                // type 2 alone.
                preline.Add("<ControlCall type=\"1\"/>");
                switch (ss.Length)
                {
                    case 2: preline.Add("<JumpLabel name=\"{0}\"/>".Params(ss[1])); break;
                    case 3:
                        preline.Add("<JumpLabel name=\"{0}\"/>".Params(ss[1]));
                        preline.Add("<JumpFile name=\"{0}\"/>".Params(ss[2]));
                        break;
                }
                preline.Add("</Cut>");
                return true;
            }

            ss = GetXmlTags2(str, "RETURN");
            if (ss.Length != 0)
            {
                preline.Add("<Cut type=\"control\">");
                preline.Add("<ControlCall type=\"2\"/>");
                preline.Add("</Cut>");
                return true;
            }

            return false;
        }
    }
}
