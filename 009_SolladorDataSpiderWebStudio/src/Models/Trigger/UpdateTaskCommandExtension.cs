/*
 * Maps UpdateTaskCommand values to the server command names used by TriggerService.UpdateTask: Add
 * gives addTask, Update gives updateTask, and any other value throws ArgumentException.
 */
using System;

namespace Sollador.DataSpider.WebStudio.Models.Trigger
{
  public static class UpdateTaskCommandExtension
  {
    public static string ToCommandName(this UpdateTaskCommand command)
    {
      switch (command)
      {
        case UpdateTaskCommand.Add:
          return "addTask";
        case UpdateTaskCommand.Update:
          return "updateTask";
        default:
          throw new ArgumentException(string.Format("Unknown UpdateTaskCommand: {0}", command));
      }
    }
  }
}
