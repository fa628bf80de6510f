-- The forum's database (SQLite). start.sh creates App_Data/forum.db from this file when it is missing.
CREATE TABLE Users (
    UserID INTEGER PRIMARY KEY AUTOINCREMENT,
    UserName TEXT NOT NULL UNIQUE,
    UserPwd TEXT NOT NULL,              -- MD5 of the password, upper-case hex
    UserFace TEXT,
    TotalPosts INTEGER NOT NULL DEFAULT 0,
    UserMoney INTEGER NOT NULL DEFAULT 0,
    Reputation INTEGER NOT NULL DEFAULT 0,
    UserRegisterTime DATETIME NOT NULL DEFAULT (datetime('now', 'localtime'))
);
CREATE TABLE BBS_Groups (
    GroupID INTEGER PRIMARY KEY AUTOINCREMENT,
    GroupName TEXT NOT NULL,
    ForumColumns INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE BBS_Forums (
    ForumID INTEGER PRIMARY KEY AUTOINCREMENT,
    GroupID INTEGER NOT NULL,
    ParentID INTEGER NOT NULL DEFAULT 0,
    ForumName TEXT NOT NULL,
    ForumDescription TEXT,
    ForumRules TEXT,
    Moderated TEXT,                     -- moderators' names, separated by "|"
    DisplayMode INTEGER NOT NULL DEFAULT 0,
    TodayPosts INTEGER NOT NULL DEFAULT 0,
    TotalThreads INTEGER NOT NULL DEFAULT 0,
    TotalPosts INTEGER NOT NULL DEFAULT 0,
    MostRecentThreadID INTEGER NOT NULL DEFAULT 0,
    MostRecentPostSubject TEXT,
    MostRecentPostDate DATETIME,
    MostRecentPostAuthor TEXT
);
CREATE TABLE BBS_Threads (
    ThreadID INTEGER PRIMARY KEY AUTOINCREMENT,
    ForumID INTEGER NOT NULL,
    Topic TEXT NOT NULL,
    Description TEXT,
    Category TEXT,
    PostAuthor TEXT NOT NULL,
    PostTime DATETIME NOT NULL DEFAULT (datetime('now', 'localtime')),
    IsLocked INTEGER NOT NULL DEFAULT 0,
    ThreadTop INTEGER NOT NULL DEFAULT 0,
    IsVote INTEGER NOT NULL DEFAULT 0,
    IsGood INTEGER NOT NULL DEFAULT 0,
    TotalReplies INTEGER NOT NULL DEFAULT 0,
    TotalViews INTEGER NOT NULL DEFAULT 0,
    ThreadEmoticonID INTEGER NOT NULL DEFAULT 0
);
CREATE TABLE BBS_Posts (
    PostID INTEGER PRIMARY KEY AUTOINCREMENT,
    ThreadID INTEGER NOT NULL,
    ParentID INTEGER NOT NULL DEFAULT 0, -- 0 for a thread's first post, that post's id for a reply
    Body TEXT,
    PostAuthor TEXT NOT NULL,
    PostDate DATETIME NOT NULL DEFAULT (datetime('now', 'localtime'))
);
CREATE TABLE BBS_UserOnline (
    SessionID TEXT PRIMARY KEY,
    UserName TEXT,
    IPAddress TEXT,
    ForumID INTEGER NOT NULL DEFAULT 0,
    ForumName TEXT,
    ThreadID INTEGER NOT NULL DEFAULT 0,
    Topic TEXT,
    ComeTime DATETIME,
    LastTime DATETIME
);
CREATE TABLE BBS_Links (
    LinkID INTEGER PRIMARY KEY AUTOINCREMENT,
    LinkName TEXT NOT NULL,
    LinkUrl TEXT NOT NULL
);
CREATE TABLE BBS_CustomAds (
    AdID INTEGER PRIMARY KEY AUTOINCREMENT,
    Title TEXT NOT NULL                 -- the ad's HTML
);
