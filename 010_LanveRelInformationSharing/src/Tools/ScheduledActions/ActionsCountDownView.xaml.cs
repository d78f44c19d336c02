using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Prism.Runtime.AES.Managers.Timelines;
using System.Windows.Forms.Integration;

namespace LanveRel.InformationSharing.Tools.ScheduledActions
{
  /// <summary>
  /// Counts down before a timed action runs and lets the user run it at once or cancel it.
  /// </summary>
  public partial class ActionsCountDownView : System.Windows.Controls.UserControl, INotifyPropertyChanged
  {
    #region WPF DependencyProperties
    /// <summary>
    /// Counts seconds and starts at 10, so by default the action runs about ten seconds after the
    /// view opens.
    /// </summary>
    public static DependencyProperty TimeLeftProperty = DependencyProperty.Register("TimeLeft", typeof(int), typeof(ActionsCountDownView), new PropertyMetadata(10));

    public int TimeLeft
    {
      get { return (int)GetValue(TimeLeftProperty); }
      set { SetValue(TimeLeftProperty, value); }
    }

    private static PropertyChangedEventArgs _timeLeftChangedArgs = new PropertyChangedEventArgs("TimeLeft");
    #endregion WPF DependencyProperties

    #region Members
    private TimedActionBase _action;
    private enum LockState { Locked = 0, Released = 1 }
    private enum Result { Success = 1, Fail = 0 }
    private LockState _lockState = LockState.Released;
    private DispatcherTimer _timer;
    private ElementHost _wpfHost;
    #endregion Members

    #region Constructors

    internal ActionsCountDownView(TimedActionBase action, ElementHost wpfHost)
    {
      this.InitializeComponent();
      _action = action;
      _wpfHost = wpfHost;
      CreateTimer(true);
    }

    /// <summary>
    /// This constructor has no action or host and starts no timer, so IsRunning and IsPaused fail
    /// on the null timer.
    /// </summary>
    public ActionsCountDownView()
      : base()
    {
      this.InitializeComponent();
    }
    #endregion Constructors

    #region Properties
    protected bool HasCountDownExpired
    {
      get { return TimeLeft <= 0; }
    }

    protected bool IsRunning
    {
      get { return _timer.IsEnabled; }
    }

    protected bool IsPaused
    {
      get { return !_timer.IsEnabled; }
    }
    #endregion Properties

    #region Private
    /// <summary>
    /// Takes the lock so that the action is either run or cancelled only once.
    /// </summary>
    /// <returns>Success if the lock was taken, Fail if it was already held.</returns>
    private Result Acquire()
    {
      if (this._lockState == LockState.Locked)
        return Result.Fail;
      this._lockState = LockState.Locked;
      return Result.Success;
    }

    /// <summary>
    /// Creates a new timer.
    /// </summary>
    /// <param name="startTicking">If true then timer starts ticking on creation, otherwise it's created paused.</param>
    private void CreateTimer(bool startTicking)
    {
      _timer = new DispatcherTimer();
      _timer.Interval = new TimeSpan(0, 0, 1);
      if (startTicking)
        this.Play();
    }

    /// <summary>
    /// Pauses the time.
    /// </summary>
    protected void Pause()
    {
      // Tick is unhooked as well as stopped, so a later Play adds one handler and does not fire
      // twice per second.
      _timer.Stop();
      _timer.Tick -= timer_Tick;
    }

    /// <summary>
    /// This is the semantic opposite of Pause.
    /// It's the effective implementation of Resume.
    /// </summary>
    protected void Play()
    {
      _timer.Tick += timer_Tick;
      _timer.Start();
    }

    private void Exit()
    {
      // Command handlers come back on whether the action was run or cancelled.
      if (_action.Environment.CommandManager != null) _action.Environment.CommandManager.AllHandlersDisabled = false;
      // The environment window is cast to a Windows Forms form before the host is removed from it.
      if (_action.Environment.GetEnvironmentWindow() != null) (_action.Environment.GetEnvironmentWindow() as System.Windows.Forms.Form).Controls.Remove(_wpfHost);
      if (_wpfHost != null)
      {
        _wpfHost.Dispose();
        _wpfHost = null;
      }
      
    }
    #endregion Private

    #region Event Handlers

    /// <summary>
    /// Handles the Tick event.
    /// </summary>
    void timer_Tick(object sender, EventArgs e)
    {
      this.TimeLeft -= 1;

      // Runs on the tick that brings TimeLeft to zero or below; later ticks are turned away by the
      // lock.
      if (!this.HasCountDownExpired) return;

      Execute();
    }

    private void Execute()
    {
      // Run and Cancel share one lock, so only the first of the countdown end, a Run click or a
      // Cancel click has any effect.
      if (!(Acquire() == Result.Success)) return;
      // Stops the ticks first so the countdown cannot reach zero again while the action runs.
      this.Pause();
      _action.Execute();
      // Hands command handling back and takes the countdown host off the window; this runs only
      // after the action returns.
      Exit();
    }
    #endregion Event Handlers

    #region Button Events
    private void btnRun_Click(object sender, RoutedEventArgs e)
    {
      Execute();
    }
    
    private void btnCancel_Click(object sender, RoutedEventArgs e)
    {
      if (Acquire() == Result.Fail) return;
      this.Pause();
      // Counts a cancel as a run, so the next scheduled time is reckoned from now rather than the
      // action firing again at once.
      _action.LastExecutionTime = DateTime.Now;
      _action.IsCountdownStarted = false;
      _action.IsRunning = false;
      Exit();
    }
    #endregion Button Events

    #region INotifyPropertyChanged Members

    public event PropertyChangedEventHandler PropertyChanged;
    #endregion INotifyPropertyChanged Members
  }
}
