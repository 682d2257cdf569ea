using System;
using System.Text;
using UniRx;
using ObvaRix.Mars.Engine.Models;
using ObvaRix.Mars.Engine.Models.Settings;
using ObvaRix.Mars.Models.Friends.PartyModel;
using ObvaRix.Mars.Net.Http;
using ObvaRix.Mars.Net.Http.Requests.Friends.Parties;
using ObvaRix.Mars.Net.Http.Requests.Match;
using ObvaRix.Mars.Net.Http.Requests.Settings;
using ObvaRix.Mars.Storage;

namespace ObvaRix.Mars.Scenes.Menu.Matching
{
  using Hive = ObvaRix.Mars.Engine.Models.Hive;

  /// <summary>
  /// Runs a match search: asks the server for a match, waits until it is ready, starts it and
  /// fetches the match's hive and settings. One search runs at a time.
  /// </summary>
  public class SearchMatchManager
  {
    public enum SearchState
    {
      Idle,
      WaitMatch
    }

    /// <summary>
    /// The hive of a found match and the settings it is played with.
    /// </summary>
    public class FoundMatch
    {
      public FoundMatch(Hive hive, SettingsDef settings)
      {
        Hive = hive;
        Settings = settings;
      }

      public Hive Hive { get; private set; }

      public SettingsDef Settings { get; private set; }
    }

    private const string SearchingMatchState = "searching";
    private const int NotFoundCode = 404;
    private static readonly TimeSpan PollDelay = TimeSpan.FromSeconds(1);

    private static SearchMatchManager instance;

    private readonly Subject<SearchState> stateSubject = new Subject<SearchState>();

    private string matchId;
    private bool cancelled;

    private SearchMatchManager()
    {
    }

    public static SearchMatchManager Instance
    {
      get { return instance ?? (instance = new SearchMatchManager()); }
    }

    public SearchState SearchingState { get; private set; }

    public IObservable<SearchState> SearchingStateObservable
    {
      get { return stateSubject; }
    }

    public MatchMode FindingMatchMode { get; private set; }

    /// <summary>
    /// True for a pair search with a random partner rather than a friend.
    /// </summary>
    public bool IsRandomCoop { get; private set; }

    public IObservable<FoundMatch> FindMach(MatchMode mode)
    {
      return Search(mode, mode != MatchMode.Solo, Observable.Return<string>(null));
    }

    /// <summary>
    /// Accepts a friend's party invite and searches a pair match for that party.
    /// </summary>
    public IObservable<FoundMatch> FindMach(PartyInvite party)
    {
      var accepting = Observable.Defer(() => Executor.Execute<PartyStatus>(new GetPartyConfirmRequest(party.Id), false))
        .Select(status => status.Party.Id);
      return Search(MatchMode.Duo, false, accepting);
    }

    /// <summary>
    /// Joins the match the server already made for this player's party.
    /// </summary>
    public IObservable<FoundMatch> WaitSearchingMatch(string partyMatchId)
    {
      return Begin(MatchMode.Duo, false, Observable.Return(partyMatchId));
    }

    /// <summary>
    /// Leaves the match being searched (or, while it is still being found, as soon as its id comes);
    /// the search then ends with CanceledSearchingMatchException, which sets the state back to Idle.
    /// </summary>
    public IObservable<Unit> CancelSearchGame()
    {
      cancelled = true;
      return Leave(matchId);
    }

    private IObservable<FoundMatch> Search(MatchMode mode, bool randomCoop, IObservable<string> partyId)
    {
      var storage = SimpleStorage.Instance;
      var finding = partyId.SelectMany(party => Executor.Execute(new GetFindMatchRequest(storage.DeveloperDropTime,
          storage.DeveloperQueueTime, storage.DeveloperMatchTime, storage.DeveloperDummiesCount,
          storage.DeveloperMaxPlayers, storage.DeveloperMinPlayers, mode, party), false))
        .Select(ToText);
      return Begin(mode, randomCoop, finding);
    }

    private IObservable<FoundMatch> Begin(MatchMode mode, bool randomCoop, IObservable<string> matchIdSource)
    {
      return Observable.Defer(() =>
      {
        cancelled = false;
        matchId = null;
        FindingMatchMode = mode;
        IsRandomCoop = randomCoop;
        SetState(SearchState.WaitMatch);
        return matchIdSource
          .Do(id => matchId = id)
          .SelectMany(id => cancelled ? Leave(id).SelectMany(_ => WaitReady(id)) : WaitReady(id))
          .SelectMany(_ => Executor.Execute(new GetStartMatchRequest(matchId), false))
          .SelectMany(_ => Executor.Execute(new GetMatchRequest(matchId), false))
          .Select(wrapper => ToText(wrapper).FromJson<Hive>())
          .SelectMany(hive => Executor.Execute(new GetSettingsRequest(mode), false)
            .Select(wrapper => new FoundMatch(hive, ToText(wrapper).FromJson<SettingsDef>())))
          .Catch<FoundMatch, HttpException>(ex => Observable.Throw<FoundMatch>(
            cancelled ? new CanceledSearchingMatchException() : ex.Code == NotFoundCode ? new MatchCantFoundException() : (Exception) ex))
          .Finally(() => SetState(SearchState.Idle));
      });
    }

    /// <summary>
    /// Asks for the match's state every second while it is still searching for players.
    /// </summary>
    private IObservable<string> WaitReady(string id)
    {
      if (cancelled)
      {
        return Observable.Throw<string>(new CanceledSearchingMatchException());
      }

      return Executor.Execute(new GetReadyMatchRequest(id), false)
        .Select(ToText)
        .SelectMany(state => state == SearchingMatchState
          ? Observable.Timer(PollDelay).SelectMany(_ => WaitReady(id))
          : Observable.Return(state));
    }

    private static IObservable<Unit> Leave(string id)
    {
      return id == null
        ? Observable.Return(Unit.Default)
        : Executor.Execute(new DeleteMatchLeaveRequest(id), false).Select(_ => Unit.Default);
    }

    private void SetState(SearchState state)
    {
      if (SearchingState != state)
      {
        SearchingState = state;
        stateSubject.OnNext(state);
      }
    }

    private static string ToText(ResultWrapper wrapper)
    {
      return Encoding.UTF8.GetString(wrapper.Bytes);
    }
  }
}
