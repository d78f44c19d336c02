/*
 * Collects usage-tracking records as JSON objects and posts them over HTTP to a local service
 * whose port is read from the machine registry. Records written through WriteTrack are stamped
 * with product, action and session id and queued; a repeating two-minute timer, or an explicit
 * Flush or Close(true), drains the whole queue into one JSON array and posts it to the push
 * endpoint. WriteTrackImmediateAsync skips the queue and posts a single record on a worker task,
 * while WriteToMarketo posts one object at once to a separate endpoint. All posts go through
 * HttpPostRequest, which swallows every exception, so tracking failures never reach callers.
 */
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Resources.Branding;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Concurrency;
using System.Dynamic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Runtime.CompilerServices;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;

namespace Prism
{
  /// <summary>
  /// Process-wide singleton reached through Instance; the queue, timer subscription and port belong
  /// to the current instance, while the session id is static and survives Close.
  /// </summary>
  public class OxygenTracking
  {
    public const string MKTO_PWEB = "1839";
    public const string MKTO_ECM = "1576";
    public const string MKTO_BIS = "1577";
    public const string MKTO_INST = "1838";
    public const string MKTO_CREATEUSER = "1837";
    private const int TrackItemBuffer = 200;
    public const string RegOxygenKey = "OxygenPort";
    public const string DefOxygenPort = "8000";
    /// <summary>
    /// Two minutes between automatic queue drains.
    /// </summary>
    private static readonly TimeSpan TickInterval = new TimeSpan(0, 2, 0);
    /// <summary>
    /// Registry path under HKEY_LOCAL_MACHINE that holds the port value, built from the brand
    /// company and product names.
    /// </summary>
    public static readonly string RegFolderFenbeno = "SOFTWARE\\" + (object) Brand.Brand_company + "\\" + (string) Brand.Brand_prism;
    /// <summary>
    /// Volatile so the unlocked null check in Instance sees an instance fully published by another
    /// thread.
    /// </summary>
    private static volatile OxygenTracking _instance;
    /// <summary>
    /// Taken once per process from the current time's ticks and sent as "sid" with every record, so
    /// all records from one run share it.
    /// </summary>
    private static readonly long _sessionid = DateTime.Now.Ticks;
    private static readonly object _lock = new object();
    private readonly string _port;
    private static readonly object _trackingControllerLock = new object();
    /// <summary>
    /// Lock-free hand-off between WriteTrack callers and the timer thread that drains it.
    /// </summary>
    private readonly ConcurrentQueue<obj> _concurrentQueue;
    /// <summary>
    /// Timer subscription; disposing it stops the periodic drains.
    /// </summary>
    private IDisposable _observable;

    public static long SessionID
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return _sessionid;
      }
    }

    private static string Email
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return OxygenLicense.Instance.Info.Email;
      }
    }

    private static string MachineId
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        return OxygenLicense.Instance.Info.GetPropertyOrDefault<string>("machine", string.Empty);
      }
    }

    /// <summary>
    /// Double-checked locking: the second null test inside the lock stops two threads that both
    /// passed the first test from each building an instance and starting two timers.
    /// </summary>
    public static OxygenTracking Instance
    {
      [MethodImpl(MethodImplOptions.NoInlining)] get
      {
        if (OxygenTracking._instance == null)
        {
          object lockTarget;
          bool lockTaken = false;
          Monitor.Enter(lockTarget = OxygenTracking._lock, ref lockTaken);
          try
          {
            if (OxygenTracking._instance == null)
              OxygenTracking._instance = new OxygenTracking();
          }
          finally
          {
            if (lockTaken)
              Monitor.Exit(lockTarget);
          }
        }
        return OxygenTracking._instance;
      }
    }

    /// <summary>
    /// The port is resolved once here, so a registry change takes effect only after Close lets
    /// Instance build a new object.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private OxygenTracking()
    {
      this._port = OxygenTracking.GetOxygenPortOrDefault();
      this._concurrentQueue = new ConcurrentQueue<obj>();
      this.SetPushTrack();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void SetPushTrack()
    {
      // Timer fires once after two minutes and Repeat resubscribes, giving a drain every two
      // minutes on the thread pool.
      this._observable = Observable.Timer(OxygenTracking.TickInterval, (IScheduler) Scheduler.ThreadPool).Repeat<long>().ObserveOn<long>((IScheduler) Scheduler.ThreadPool).SubscribeOn<long>((IScheduler) Scheduler.ThreadPool).Subscribe<long>((Action<long>) (l => this.SendQueueTrack()));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTrack(string category, string action, string trackJsonStr)
    {
      // The JSON text is parsed before queueing, so malformed input fails in the caller rather
      // than at send time.
      this.WriteTrack(category, action, obj.FromJson(trackJsonStr));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTrack(string action)
    {
      this.WriteTrack((string) null, action, new obj());
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTrack(string action, obj trackObject)
    {
      this.WriteTrack((string) null, action, trackObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToMarketo(string campaignid)
    {
      // Wraps the id in an object like {"campaignid":"1839"}.
      this.WriteToMarketo(new obj().Set("campaignid", (object) campaignid));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteToMarketo(obj trackObject)
    {
      // WriteJson leaves the stream positioned at its end; HttpPostRequest rewinds it before
      // reading.
      using (MemoryStream memoryStream = new MemoryStream())
      {
        trackObject.WriteJson((Stream) memoryStream);
        this.PushMarketoTracking((Stream) memoryStream);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTrack(string category, string action, obj trackObject)
    {
      // Mutates the caller's object: prod, action and sid are always overwritten, so values the
      // caller set under those keys are lost.
      PrismNullArgumentException.VerifyNotNull(action, "action");
      trackObject.Set("prod", (object) AppStatics.AppTypeName).Set("action", (object) action).Set("sid", (object) OxygenTracking._sessionid);
      if (!string.IsNullOrEmpty(category))
        trackObject.Set("cat", (object) category);
      // A caller-supplied "type" is kept; otherwise it defaults to "info".
      if (!trackObject.HasProperty("type"))
        trackObject.Set("type", (object) "info");
      // Nothing is sent here; the record waits for the next timer tick, Flush or Close(true).
      this._concurrentQueue.Enqueue(trackObject);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void WriteTrackImmediate(string category, string action, obj trackObject)
    {
      PrismNullArgumentException.VerifyNotNull(action, "action");
      trackObject.Set("prod", (object) AppStatics.AppTypeName).Set("action", (object) action).Set("sid", (object) OxygenTracking._sessionid);
      if (!string.IsNullOrEmpty(category))
        trackObject.Set("cat", (object) category);
      // Unlike WriteTrack, no default "type" is added, and the record is posted as a one-element
      // array in the same array shape the queued path uses.
      this.PushTracking(new arr() { trackObject });
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void WriteTrackImmediateAsync(string category, string action, obj trackObject)
    {
      // Fire-and-forget; the caller's object is read later on the worker thread, so changing it
      // after this call can alter what is sent.
      Task.Factory.StartNew((Action) (() => this.WriteTrackImmediate(category, action, trackObject)));
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Flush()
    {
      this.SendQueueTrack();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Close(bool flush)
    {
      // The subscription is disposed before flushing, so a timer tick cannot start a second drain
      // during the final flush.
      if (this._observable != null)
      {
        this._observable.Dispose();
        this._observable = (IDisposable) null;
      }
      if (flush)
        this.Flush();
      // Clearing the singleton makes the next Instance access build a fresh object with a new
      // timer.
      OxygenTracking._instance = (OxygenTracking) null;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SendQueueTrack()
    {
      arr data = new arr();
      obj result;
      // Drains only what is present at each TryDequeue; records enqueued concurrently either join
      // this batch or wait for the next one.
      while (this._concurrentQueue.TryDequeue(out result))
        data.Add(result);
      this.PushTracking(data);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PushTracking(arr data)
    {
      // Empty batches are dropped, so idle ticks make no HTTP request.
      if (data == null || data.Count == 0)
        return;
      using (MemoryStream memoryStream = new MemoryStream())
      {
        data.WriteJson((Stream) memoryStream);
        this.PushTracking((Stream) memoryStream);
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PushTracking(Stream postData)
    {
      OxygenTracking.HttpPostRequest(string.Format("http://{0}:{1}/{2}/t/push", (object) "localhost", (object) this._port, (object) "Prism.Oxygen"), postData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void PushMarketoTracking(Stream postData)
    {
      // Same host and port as PushTracking, but the pushm path.
      OxygenTracking.HttpPostRequest(string.Format("http://{0}:{1}/{2}/t/pushm", (object) "localhost", (object) this._port, (object) "Prism.Oxygen"), postData);
    }

    /// <summary>
    /// Write the HTTP POST request
    /// </summary>
    /// <param name="urlRequest"></param>
    /// <param name="postData"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    private static void HttpPostRequest(string urlRequest, Stream postData)
    {
      try
      {
        HttpWebRequest httpWebRequest = (HttpWebRequest) WebRequest.Create(urlRequest);
        httpWebRequest.Method = "POST";
        httpWebRequest.ContentType = "text/plain";
        httpWebRequest.Credentials = CredentialCache.DefaultCredentials;
        // Rewinds because the callers have just written the JSON and left the position at the end;
        // ReadFully would otherwise read nothing.
        postData.Position = 0L;
        byte[] buffer = OxygenTracking.ReadFully(postData);
        httpWebRequest.ContentLength = (long) buffer.Length;
        using (Stream requestStream = httpWebRequest.GetRequestStream())
        {
          requestStream.Write(buffer, 0, buffer.Length);
          requestStream.Flush();
        }
        // The validation callback is added around GetResponse and removed afterward; because the
        // remove is inside the try, an exception from GetResponse skips it and leaves the callback
        // registered.
        ServicePointManager.ServerCertificateValidationCallback = Delegate.Combine((Delegate) ServicePointManager.ServerCertificateValidationCallback, (Delegate) new RemoteCertificateValidationCallback(OxygenTracking.ValidateRemoteCertificate)) as RemoteCertificateValidationCallback;
        using (WebResponse response = httpWebRequest.GetResponse()) { }
        ServicePointManager.ServerCertificateValidationCallback = Delegate.Remove((Delegate) ServicePointManager.ServerCertificateValidationCallback, (Delegate) new RemoteCertificateValidationCallback(OxygenTracking.ValidateRemoteCertificate)) as RemoteCertificateValidationCallback;
      }
      catch
      {
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static bool ValidateRemoteCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors policyErrors)
    {
      // Accepts a certificate only when the platform reported no chain, name or availability
      // errors.
      return policyErrors == SslPolicyErrors.None;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static byte[] ReadFully(Stream input)
    {
      // Copies in 16384-byte chunks until Read returns 0; a 40,000-byte payload is read as 16384,
      // 16384 and 7232 bytes.
      byte[] buffer = new byte[16384];
      using (MemoryStream memoryStream = new MemoryStream())
      {
        int count;
        while ((count = input.Read(buffer, 0, buffer.Length)) > 0)
          memoryStream.Write(buffer, 0, count);
        return memoryStream.ToArray();
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private static string GetOxygenPortOrDefault()
    {
      int port;
      // A registry value "8123" yields "8123"; a missing or non-numeric value such as "abc" falls
      // back to "8000".
      if (OxygenTracking.TryGetPort(out port))
        return port.ToString((IFormatProvider) CultureInfo.InvariantCulture);
      return "8000";
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryGetPort(out int port)
    {
      port = -1;
      string keyValue;
      // Fails when the lookup throws, the value is null, empty or whitespace, or it is not an
      // integer; on the last case int.TryParse leaves port at 0 rather than -1.
      if (!OxygenTracking.TryGetKeyValue("OxygenPort", out keyValue) || string.IsNullOrWhiteSpace(keyValue) || !int.TryParse(keyValue, out port))
        return false;
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool TryGetKeyValue(string key, out string value)
    {
      // Any exception from GetKeyValue, such as a missing registry value or denied access, becomes
      // a false result.
      value = string.Empty;
      try
      {
        value = OxygenTracking.GetKeyValue(key);
      }
      catch
      {
        return false;
      }
      return true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public static string GetKeyValue(string key)
    {
      // On a 32-bit system the default view is read; there a present key lacking the value throws
      // on ToString, which TryGetKeyValue turns into false.
      if (!Environment.Is64BitOperatingSystem)
      {
        RegistryKey subKey = Registry.LocalMachine.OpenSubKey(OxygenTracking.RegFolderFenbeno);
        if (subKey != null)
          return subKey.GetValue(key).ToString();
      }
      else
      {
        RegistryKey baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
        RegistryKey registryKey = baseKey.OpenSubKey(OxygenTracking.RegFolderFenbeno);
        // On 64-bit systems the 64-bit view is opened explicitly, and a missing key or value
        // returns null instead of throwing.
        if (registryKey == null)
          return (string) null;
        object obj = registryKey.GetValue(key);
        if (obj == null)
          return (string) null;
        return obj.ToString();
      }
      // Reached only when the 32-bit key is missing; an empty string makes TryGetPort fail and the
      // default port apply.
      return string.Empty;
    }

    /// <summary>
    /// Action names to pass to WriteTrack for editor, data wizard, build and setup events.
    /// </summary>
    public class TrackingNotficationTypes
    {
      public const string EcOpened = "ecfopen";
      public const string NewECFileCreated = "ecfnew";
      public const string ECFileSaved = "ecfsave";
      public const string ECloadedFromServer = "ecload";
      public const string DataWizardOpened = "dwopen";
      public const string DatawizardSuccess = "dwsucess";
      public const string DataWizardCancel = "dwcancel";
      public const string BuildStarted = "ecs_buildstart";
      public const string BuildSuccessfullyEnded = "ecs_buildsuccess";
      public const string BuildFailure = "ecs_buildfail";
      public const string ECTableConnectivityWindowOpened = "ectconn";
      public const string ECPluginsWindowOpened = "ecplugins";
      public const string ECScheduledBuildWindowOpened = "ecschedule";
      public const string ECDataContextWindowOpened = "ecdatacontext";
      public const string Setup = "setup";

      [MethodImpl(MethodImplOptions.NoInlining)]
      public TrackingNotficationTypes()
      {
      }
    }
  }
}
