/*
 * Builds an XML-RPC methodCall body by hand, posts it through WebRequestHelper and returns the
 * response text. Each parameter becomes one param element according to its runtime type. String
 * arrays get a layout chosen by the method name, which is how the scraper packs its search and
 * download arguments. Any exception is logged and turns into a null return, so callers must treat
 * null as a failed call.
 */
using Assets.Scripts.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Scripts.Components.OpenSubtitles
{
    class OpenSubtitlesCall
    {

        /// <summary>
        /// uri is the XML-RPC endpoint; a null or empty parameter list yields a call with an empty
        /// params element.
        /// </summary>
        public static string XmlRpcExecMethod(string uri, string methodName, List<object> parameters)
        {
            try
            {
                WebRequestHelper request = new WebRequestHelper();
                StringBuilder psXmlRpcBody = new StringBuilder();
                psXmlRpcBody.Append("<?xml version=\"1.0\"?><methodCall><methodName>" + methodName + "</methodName><params>");
                if (parameters != null && parameters.Count > 0)
                {
                    foreach (var value in parameters)
                    {
                        // Null entries are skipped. An entry of a type not matched below, such as
                        // a long or a list, adds nothing, which shifts the positions of the params
                        // that follow.
                        if (value != null)
                        {
                            if (value is string)
                            {
                                // Strings are inserted as given, with no XML escaping at this
                                // point.
                                psXmlRpcBody.AppendFormat("<param><value><string>{0}</string></value></param>", value);
                            }
                            if (value is Boolean)
                            {
                                // XML-RPC booleans are written as 1 or 0, not true or false.
                                psXmlRpcBody.AppendFormat("<param><value><boolean>{0}</boolean></value></param>", ((bool)value) ? 1 : 0);
                            }
                            if (value is double)
                            {
                                psXmlRpcBody.AppendFormat("<param><value><double>{0}</double></value></param>", value);
                            }
                            if (value is Int32 || value is Int16)
                            {
                                psXmlRpcBody.AppendFormat("<param><value><int>{0}</int></value></param>", value);
                            }
                            if (value is DateTime)
                            {
                                // Produces the compact XML-RPC form: four-digit year, month and
                                // day with no separators, then T and hours:minutes:seconds.
                                psXmlRpcBody.AppendFormat("<param><value><dateTime.iso8601>{0:yyyy}{0:MM}{0:dd}T{0:HH}:{0:mm}:{0:ss}</dateTime.iso8601></value></param>", value);
                            }
                            if (value is string[])
                            {
                                string[] valueString = (value as string[]);
                                // For DownloadSubtitles only the first element goes into a
                                // one-item array; the rest of the string array is not sent.
                                if (methodName == "DownloadSubtitles")
                                {
                                    psXmlRpcBody.AppendFormat("<param><value><array><data>");
                                    psXmlRpcBody.AppendFormat("<value><string>{0}</string></value>", valueString[0]);
                                    psXmlRpcBody.AppendFormat("</data></array></value></param>");
                                }
                                if (methodName == "SearchSubtitles")
                                {
                                    // SearchSubtitles sends a single struct. Indexes 0 to 3 must
                                    // exist; the language id is always written, and indexes 1 to 3
                                    // are written only when not null.
                                    psXmlRpcBody.AppendFormat("<param><value><array><data><value><struct>");
                                    psXmlRpcBody.AppendFormat("<member><name>sublanguageid</name>");
                                    psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[0]);
                                    if (valueString[1] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>moviehash</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[1]);
                                    }
                                    if (valueString[2] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>moviebytesize</name>");
                                        // The byte size is held as a string array entry but
                                        // written as an XML-RPC double.
                                        psXmlRpcBody.AppendFormat("<value><double>{0}</double></value></member>", valueString[2]);
                                    }
                                    if (valueString[3] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>imdbid</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[3]);
                                    }
                                    // Indexes 4 to 7 (query, season, episode, tag) are read only
                                    // when the array has more than four entries, so a four-entry
                                    // movie search stops at imdbid.
                                    if (valueString.Length > 4 && valueString[4] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>query</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[4]);
                                    }
                                    if (valueString.Length > 4 && valueString[5] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>season</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[5]);
                                    }
                                    if (valueString.Length > 4 && valueString[6] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>episode</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[6]);
                                    }
                                    if (valueString.Length > 4 && valueString[7] != null)
                                    {
                                        psXmlRpcBody.AppendFormat("<member><name>tag</name>");
                                        psXmlRpcBody.AppendFormat("<value><string>{0}</string></value></member>", valueString[7]);
                                    }
                                    psXmlRpcBody.AppendFormat("</struct></value></data></array></value></param>");
                                }
                                // CheckMovieHash uses the same one-item array layout as
                                // DownloadSubtitles.
                                if (methodName == "CheckMovieHash")
                                {
                                    psXmlRpcBody.AppendFormat("<param><value><array><data>");
                                    psXmlRpcBody.AppendFormat("<value><string>{0}</string></value>", valueString[0]);
                                    psXmlRpcBody.AppendFormat("</data></array></value></param>");
                                }
                                if (methodName == "SearchMoviesOnIMDB")
                                {
                                    // SearchMoviesOnIMDB sends the first element as a bare string
                                    // param, not wrapped in an array.
                                    psXmlRpcBody.AppendFormat("<param>");
                                    psXmlRpcBody.AppendFormat("<value><string>{0}</string></value>", valueString[0]);
                                    psXmlRpcBody.AppendFormat("</param>");
                                }
                            }
                        }
                    }
                }
                psXmlRpcBody.AppendFormat("</params></methodCall>");

                // The request body is encoded with Encoding.ASCII, while the reply is decoded
                // through GetStringUtf8.
                byte[] byteArray = Encoding.ASCII.GetBytes((psXmlRpcBody).ToString());

                return request.GetStringUtf8(uri, string.Empty, byteArray);
            }
            catch (Exception ex)
            {
                // The exception and its stack trace are logged; the null return is the only signal
                // the caller gets.
                Debug.LogError("Unable to download Subtitles : " + ex);
                Debug.LogError("Trace : " + ex.StackTrace);
                return null;
            }
        }

    }
}
