/*
 * Holds the exit status and optional failure details of a script run, and turns the status into a
 * display message. Statuses from -9999 to 9999 form the user threshold range, while system,
 * transaction and execution failures use five-digit negative codes outside it. The display name
 * checks each known code in turn and gives the user error text to any other value.
 */
using System;

using Sollador.DataSpider.WebStudio.Designer.Models.Script;
using Assertion = Sollador.DataSpider.Framework.Assertion.Assert;

namespace Sollador.DataSpider.WebStudio.Designer.Models.Services
{
  public class ScriptRunResult
  {
    /// <summary>
    /// user error threshold 최대값
    /// </summary>
    public static readonly Int32 ThresholdMaxUserExitStatus = 9999;
    /// <summary>
    /// user error threshold 최소값
    /// </summary>
    public static readonly Int32 ThresholdMinUserExitStatus = -9999;

    // 정상 처리 = 0
    public static readonly Int32 StatusSucceeded = 0;

    // system error
    public static readonly Int32 StatusComponentProcessFailed = -10101;
    /// <summary>
    /// System codes run from -10101 to -10105; the hundreds digit groups the codes, with -102xx
    /// used for transactions.
    /// </summary>
    public static readonly Int32 StatusScriptLoadFailed = -10102;
    public static readonly Int32 StatusInvalidInputParam = -10103;
    public static readonly Int32 StatusScriptRolledback = -10104;
    public static readonly Int32 StatusInterrupted = -10105;
    
    // transaction error
    public static readonly Int32 StatusScriptTransactionFailed = -10201;

    // execution error
    public static readonly Int32 StatusUnknown = -20001;
    /// <summary>
    /// Execution codes start at -20001; unknown and unexpected errors share one message in
    /// ExitStatusDisplayName.
    /// </summary>
    public static readonly Int32 StatusUnexpectedError = -20002;
    public static readonly Int32 StatusConnectionError = -20003;
    public static readonly Int32 StatusThreadManagementError = -20004;
    public static readonly Int32 StatusReadTimeoutError = -20005;
    
    /// <summary>
    /// 실행 반환 상태 값
    /// </summary>
    private readonly Int32 exitStatus;
    /// <summary>
    /// 실패 정보
    /// </summary>    
    private readonly FailureInfo failureInfo;

    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="exitStatus">실행 반환 상태 값</param>
    public ScriptRunResult (Int32 exitStatus)
        : this (exitStatus, (FailureInfo) null)
    {
    }

    /// <summary>
    /// 생성자
    /// </summary>
    /// <param name="exitStatus">실행 반환 상태 값</param>
    /// <param name="failureInfo">실패 정보</param>
    public ScriptRunResult (Int32 exitStatus, FailureInfo failureInfo)
    {
      // The status is stored as given, with no check against the user range, and failureInfo is
      // null when the one-argument constructor is used.
      this.exitStatus = exitStatus;
      this.failureInfo = failureInfo;
    }

    /// <summary>
    /// 실행 반환 상태 값
    /// </summary>
    public Int32 ExitStatus
    {
      get { return this.exitStatus; }
    }

    /// <summary>
    /// 실패 정보
    /// </summary>
    public FailureInfo FailureInfo
    {
      // Null when the result was built with the exit-status-only constructor.
      get { return this.failureInfo; }
    }

    /// <summary>
    /// 에러 화면에 보여줄 표시
    /// </summary>
    public string ExitStatusDisplayName
    {
      get
      {
        // Codes are matched by equality one at a time, so a new status code needs its own branch
        // here, or it falls through to the user error text.
        if (ExitStatus == StatusScriptLoadFailed)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogFailedToLoadScript;
        }
        if (ExitStatus == StatusComponentProcessFailed)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogFailedToExecuteComponent;
        }
        if (ExitStatus == StatusInvalidInputParam)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogInvalidInputParameter;
        }
        if (ExitStatus == StatusScriptRolledback)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogScriptRolledBack;
        }
        if (ExitStatus == StatusInterrupted)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogScriptIsInterrupted;
        }
        if (ExitStatus == StatusScriptTransactionFailed)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogTransactionFailed;
        }
        if (ExitStatus == StatusUnknown || ExitStatus == StatusUnexpectedError)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogUnKnownError;
        }
        if (ExitStatus == StatusConnectionError)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogConnectionError;
        }
        if (ExitStatus == StatusThreadManagementError)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogThreadError;
        }
        if (ExitStatus == StatusReadTimeoutError)
        {
          return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogReadTimeOut;
        }

        // Reached by every status not matched above, for example a user-defined exit status of 3
        // or -9999.
        return Resources.Designer.Services.ServicesStrings.ScriptRunResultDialogUserError;
      }
    }
  }
}
