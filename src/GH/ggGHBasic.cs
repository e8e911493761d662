/*
 * Helpers that map a list of labels onto consecutive integers starting at first, either as a
 * readable summary string or as named values on an integer input.
 */
using System;
using System.Windows.Forms;
using GH_IO;
using GH_IO.Serialization;
using Grasshopper.Kernel;
using Grasshopper.GUI;
using Rhino.Geometry;

namespace DALSALIO.GH
{
    public static class ggGHBasic
    {
       /// <summary>
       /// Example: labels {"A","B"} with first 1 give "(1=A 2=B)". At least one label is required,
       /// since index 0 is read directly.
       /// </summary>
       internal static string summarizeEnum(string[] enumStrings, int first = 0)
        {
            String sSum = "(" + first + "="+enumStrings[0];
            for (int i = 1; i < enumStrings.Length; i++)
                sSum += " "+(i + first) +"="+ enumStrings[i];
            return sSum+")";
        }

       /// <summary>
       /// Label i is named as value i + first, matching the numbering of summarizeEnum.
       /// </summary>
       internal static void setIntParameterWithEnum(Grasshopper.Kernel.Parameters.Param_Integer p, string[] enumStrings, int first = 0)
       {
           for (int i = 0; i < enumStrings.Length; i++)
               p.AddNamedValue(enumStrings[i], i + first);
       }
    }


}
