using UnityEngine;

/// <summary>
/// Screen corner or edge where the Game Circle popup is shown.
/// </summary>
public enum GameCirclePopupLocation
{
	BOTTOM_LEFT,
	BOTTOM_CENTER,
	BOTTOM_RIGHT,
	TOP_LEFT,
	TOP_CENTER,
	TOP_RIGHT,
}

public enum LocaleType
{
    EN,     //영어
    SE,     //스웨덴
    DK,     //덴마크
    NO,     //노르웨이
    DE,     //독일
    /// <summary>
    /// MAX_LOCALE marks the end of the list and equals the number of locales, 5. Add new locales
    /// before it.
    /// </summary>
    MAX_LOCALE,

};

public enum LeaderboardScope {
	/// <summary>
	/// Time window and audience for leaderboard queries.
	/// </summary>
	GlobalAllTime, GlobalWeek, GlobalDay , FriendsAllTime };

public enum PAGE_ICON_ALIGN {			//페이지 아이콘 정렬 기준
	DISABLE,	
	TOP,
	BOTTOM,
}

public enum STRETCH_SIDE {			//스트레치 시 옆모습 종류
	VIRTICAL,						//상, 하 
	HORIZONTAL,						//좌, 우
	BOTH,							//양옆
}

public delegate void Callback();
/// <summary>
/// Generic callback shapes with zero to three arguments, for use across scene and popup events.
/// </summary>
public delegate void Callback<T>( T arg1 );
public delegate void Callback<T,U>( T arg1, U arg2 );
public delegate void Callback<T, U, V>( T arg1, U arg2, V arg3 );


public enum RECYCLE_STATE {			//재사용의 표시를 어떻게 할건지 상태 체크
	ABANDONED,		//바로 사용되지 않는다.
	PREPARED,		//사용될 준비가 되었다.
	OCCUPIED,		//사용 중.
}

public enum DIRECTION {
	NONE,
	UP,
	DOWN,
	LEFT,
	RIGHT,
	RANDOM,
}

public enum FacebookConnectState {
	LOGIN_STEP1,
	LOGIN_STEP2,
	LOGOUT_STEP1,
	LOGOUT_STEP2,
}

public enum MessengerMode {
	DONT_REQUIRE_LISTENER,
	REQUIRE_LISTENER,
}

/// <summary>
/// Result of a sync call. The success values tell whether the remote data differed from the local
/// data.
/// </summary>
public enum SYNC_MESSAGE {
	FAIL,
	SUCCESS_CHANGED,
	SUCCESS_NOTCHANGED,
}
