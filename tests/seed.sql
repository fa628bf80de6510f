-- Test data. Every user's password is "secret" (MD5, upper-case hex).
INSERT INTO Users (UserID, UserName, UserPwd, UserFace, TotalPosts, UserMoney, Reputation, UserRegisterTime) VALUES
 (1, 'admin', '5EBE2294ECD0E0F08EAB7690D2A6EE69', 'Images/face/admin.gif', 12, 300, 5, '2009-12-27 08:00:00'),
 (2, '张三', '5EBE2294ECD0E0F08EAB7690D2A6EE69', 'Images/face/zhang.gif', 3, 10, 1, '2010-01-02 08:00:00'),
 (3, '李四', '5EBE2294ECD0E0F08EAB7690D2A6EE69', '', 0, 0, 0, '2010-01-03 08:00:00');
INSERT INTO BBS_Groups (GroupID, GroupName, ForumColumns) VALUES (1, '综合讨论', 0), (2, '技术交流', 3);
INSERT INTO BBS_Forums (ForumID, GroupID, ParentID, ForumName, ForumDescription, ForumRules, Moderated, TotalThreads, TotalPosts, MostRecentThreadID, MostRecentPostSubject, MostRecentPostDate, MostRecentPostAuthor) VALUES
 (1, 1, 0, '灌水区', '随便聊聊', '不许骂人', 'admin||张三|', 7, 5, 1, '置顶帖', datetime('now', 'localtime', '-2 hours'), 'admin'),
 (2, 1, 0, '空版块', '', '', '', 0, 0, 0, NULL, NULL, NULL),
 (3, 2, 0, 'Web开发', '网页', '', 'admin', 1, 1, 1, '网页问题', datetime('now', 'localtime', '-3 days'), 'admin'),
 (4, 2, 0, 'C#', '', '', '', 0, 0, 0, NULL, NULL, NULL),
 (5, 1, 1, '子版块', '灌水区下的子版块', '', '', 0, 0, 0, NULL, NULL, NULL),
 (6, 1, 0, '分页版块', '', '', '', 42, 0, 0, NULL, NULL, NULL);
INSERT INTO BBS_Threads (ThreadID, ForumID, Topic, Description, Category, PostAuthor, ThreadTop, IsLocked, PostTime) VALUES
 (1, 1, '置顶帖', '帖子说明: List<T> 的用法', '有待解决', 'admin', 1, 0, datetime('now', 'localtime')),
 (2, 1, '锁定帖', '', '', 'admin', 0, 1, datetime('now', 'localtime')),
 (3, 1, '二十五楼', '', '', 'admin', 0, 0, datetime('now', 'localtime')),
 (4, 1, '一百五十楼', '', '', 'admin', 0, 0, datetime('now', 'localtime')),
 (5, 1, '快速回复帖', '', '', 'admin', 0, 0, datetime('now', 'localtime')),
 (6, 1, '回复页帖', '', '', 'admin', 0, 0, datetime('now', 'localtime')),
 (7, 1, '昨天的帖', '', '', 'admin', 0, 0, datetime('now', 'localtime', '-1 days')),
 (8, 6, '分页置顶', '', '公告', 'admin', 1, 0, datetime('now', 'localtime'));
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 41)
INSERT INTO BBS_Threads (ForumID, Topic, Category, PostAuthor, PostTime)
 SELECT 6, printf('分页主题%02d', i), CASE WHEN i % 10 = 0 THEN '已答复' ELSE '' END, '张三', datetime('now', 'localtime', printf('-%d seconds', i)) FROM n;
INSERT INTO BBS_Posts (PostID, ThreadID, ParentID, Body, PostAuthor)
 SELECT ThreadID, ThreadID, 0, '楼主正文' || ThreadID, PostAuthor FROM BBS_Threads WHERE ThreadID <= 8;
INSERT INTO BBS_Posts (ThreadID, ParentID, Body, PostAuthor) VALUES (1, 1, '张三的回复: 用 List<int>', '张三'), (1, 1, '楼主的回复', 'admin');
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 25)
INSERT INTO BBS_Posts (ThreadID, ParentID, Body, PostAuthor) SELECT 3, 3, printf('回复%03d', i), '张三' FROM n;
WITH RECURSIVE n(i) AS (SELECT 1 UNION ALL SELECT i + 1 FROM n WHERE i < 150)
INSERT INTO BBS_Posts (ThreadID, ParentID, Body, PostAuthor) SELECT 4, 4, printf('回复%03d', i), '张三' FROM n;
INSERT INTO BBS_Links (LinkName, LinkUrl) VALUES ('示例链接', 'http://example.org/');
INSERT INTO BBS_CustomAds (Title) VALUES ('<b>广告一</b>'), ('广告二'), ('广告三'), ('广告四');
