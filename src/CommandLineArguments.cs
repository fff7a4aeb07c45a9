/*
 * Reports whether any command-line argument, the program path entry included, equals the given
 * text exactly, ignoring case.
 */
using System;


public static class CommandLineArguments
{
   public static bool ArgumentPresent(string argument)
   {
      var commandArguments = Environment.GetCommandLineArgs();
      foreach (var item in commandArguments)
      {
         if (string.Equals(item, argument, StringComparison.OrdinalIgnoreCase))
         {
            return true;
         }
      }
      return false;
   }
}
