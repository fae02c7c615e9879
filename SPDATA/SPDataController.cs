/*
 * Lists and loads shapes embedded as manifest resources in this assembly, named
 * SPDATA.<group>.<item>.dat. It turns a resource stream into a MyGraphicsPath or a
 * MyGraphicsPath2.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SPDATA
{
    public class SPDataController
    {
        public static string[] GetNames(string strGroupName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly(); 
           
            string[] nameArray = executingAssembly.GetManifestResourceNames();
            List<string> resultList = new List<string>();

            string strTarName = "SPDATA." + strGroupName + ".";
            foreach (string item in nameArray)
            {
                // Contains matches the prefix anywhere in the name, and Replace strips it, so
                // SPDATA.Arrows.Left.dat in group Arrows is returned as Left.dat, suffix included.
                if (item.Contains(strTarName))
                {
                    resultList.Add(item.Replace(strTarName, ""));
                }
            }

            return resultList.ToArray();
        }

        public static Object GetItem(string strGroupName, string strItemName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly(); 

           // A missing resource gives a null stream; the constructor catches the exception that
           // follows, so an object without path data is returned rather than null.
           return new MyGraphicsPath(executingAssembly.GetManifestResourceStream("SPDATA." + strGroupName + "."+strItemName+".dat"));
        }
        public static Object GetItem2(string strGroupName, string strItemName)
        {
            Assembly executingAssembly = Assembly.GetExecutingAssembly();

            // Reads the four-record format, so the resource must hold an offset as its first
            // record.
            return new MyGraphicsPath2(executingAssembly.GetManifestResourceStream("SPDATA." + strGroupName + "." + strItemName + ".dat"));
        }
    }
}
