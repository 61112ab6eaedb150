-- intranet.sql: the schema of the `intranet` database that the three applications (001_Intranet,
-- 002_IntranetAdmin, 003_IntranetAppsRequestWorkflow) share, and the plainest seed a fresh install needs.
-- The loader creates the empty database and runs this file in it (scripts/start.sh:
-- `mariadb intranet < db/intranet.sql`); the server runs with lower_case_table_names=1, so every table name is
-- declared here in lower case (the code writes User_Info, workflow_RequestType, ...).
-- The seed is a fresh install that is NOT activated: trialactivated 'N', no licence key, the licensed
-- applications' CID not 'Y'. The admin user has no password; the first login sets it (set_pwd).

-- ------------------------------------------------------------------ settings, users, security
CREATE TABLE intranet (
	CompanyName VARCHAR(255) NOT NULL DEFAULT '',
	TagLine VARCHAR(255) NOT NULL DEFAULT '',
	LogoWidth INT NOT NULL DEFAULT 0,
	LogoHeight INT NOT NULL DEFAULT 0,
	IM CHAR(1) NOT NULL DEFAULT 'N',
	DefaultColor VARCHAR(20) NOT NULL DEFAULT '',
	AdminHelpBox CHAR(1) NOT NULL DEFAULT 'y',
	NTAuthenticate CHAR(1) NOT NULL DEFAULT 'N',
	WeatherZip VARCHAR(20) NOT NULL DEFAULT '',
	LKey VARCHAR(255) NULL,
	ServerName VARCHAR(255) NULL,
	trialactivated CHAR(1) NOT NULL DEFAULT 'N',
	MActivation CHAR(1) NOT NULL DEFAULT 'N',
	AccessMode CHAR(1) NOT NULL DEFAULT 'Y'
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_group (
	GroupID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	GroupDesc VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_info (
	UserID VARCHAR(100) NOT NULL PRIMARY KEY,
	Password VARCHAR(100) NULL,
	FName VARCHAR(100) NOT NULL DEFAULT '',
	LName VARCHAR(100) NOT NULL DEFAULT '',
	Title VARCHAR(255) NOT NULL DEFAULT '',
	Email VARCHAR(255) NOT NULL DEFAULT '',
	Phone VARCHAR(50) NOT NULL DEFAULT '',
	GroupID INT NOT NULL DEFAULT 0,
	Admin CHAR(1) NOT NULL DEFAULT 'N',
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Online CHAR(1) NOT NULL DEFAULT 'N',
	UserColor VARCHAR(20) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PortalID 0 = tabs admin; the others are portals.PortalID (security.aspx)
CREATE TABLE admin_security (
	UserID VARCHAR(100) NOT NULL,
	PortalID INT NOT NULL,
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- NT-login user count (login.aspx, WebForm1)
CREATE TABLE activity (
	UserID VARCHAR(100) NULL,
	AccessDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- written only by loginCH
CREATE TABLE aaa (
	Name VARCHAR(255) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- AppType 'External' rows are the modApp1..10 slots; the others (pm, workflow, leadtracking) are licensed
-- applications whose user levels live in <AppType>_users. AppID repeats across the two kinds.
CREATE TABLE applications (
	AppID INT NOT NULL,
	AppType VARCHAR(50) NOT NULL,
	AppName VARCHAR(255) NOT NULL DEFAULT '',
	AppDesc VARCHAR(255) NOT NULL DEFAULT '',
	AppURL VARCHAR(1000) NOT NULL DEFAULT '',
	AppGroup VARCHAR(255) NOT NULL DEFAULT '',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	CID CHAR(1) NOT NULL DEFAULT '0',
	PRIMARY KEY (AppID, AppType)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_users (
	UserID VARCHAR(100) NOT NULL,
	UserLevel VARCHAR(50) NOT NULL DEFAULT '',
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE workflow_users (
	UserID VARCHAR(100) NOT NULL,
	UserLevel VARCHAR(50) NOT NULL DEFAULT '',
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ dashboard: portals, views, tabs
CREATE TABLE portal_group (
	GroupID INT NOT NULL PRIMARY KEY,
	GroupDesc VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- PortalName names the module page (<PortalName>.aspx), its dialog (dlg<PortalName without mod>.aspx) and its
-- admin page (/IntranetAdmin/<PortalName without mod>.aspx). Dialog: 'add', 'edit' or 'none'.
-- GroupID NULL hides a portal (external_apps_edit clears the unused modApp slots so).
CREATE TABLE portals (
	PortalID INT NOT NULL PRIMARY KEY,
	PortalName VARCHAR(100) NOT NULL,
	PortalDesc VARCHAR(255) NULL,
	GroupID INT NULL,
	Dialog VARCHAR(20) NOT NULL DEFAULT 'none',
	InitWidth INT NOT NULL DEFAULT 300,
	InitHeight INT NOT NULL DEFAULT 250,
	MaxOffLeft INT NOT NULL DEFAULT 150,
	MaxOffTop INT NOT NULL DEFAULT 100,
	UNIQUE KEY (PortalName)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- views are the admin's (dlgViewAdd numbers them per user with max(ViewID)+1); '~s~' in ViewDesc marks a
-- secured view, opened to users by user_charts_access rows ('~v~'+UserID, ChartID = ViewID)
CREATE TABLE user_views (
	UserID VARCHAR(100) NOT NULL,
	ViewID INT NOT NULL,
	ViewName VARCHAR(255) NOT NULL DEFAULT '',
	ViewDesc VARCHAR(255) NOT NULL DEFAULT '',
	PRIMARY KEY (UserID, ViewID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_portals (
	UserID VARCHAR(100) NOT NULL,
	ViewID INT NOT NULL,
	PortalID INT NOT NULL,
	PortalName VARCHAR(100) NOT NULL DEFAULT '',
	X INT NOT NULL DEFAULT 0,
	Y INT NOT NULL DEFAULT 0,
	Width INT NOT NULL DEFAULT 300,
	Height INT NOT NULL DEFAULT 250,
	KEY (UserID, ViewID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TabID*1000 rows (TabDesc 'Secure') mark a secured tab, opened by user_metrics_access rows ('~t~'+UserID)
CREATE TABLE intranet_tabs (
	TabID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	TabName VARCHAR(255) NOT NULL DEFAULT '',
	TabDesc VARCHAR(255) NOT NULL DEFAULT '',
	Page VARCHAR(1000) NOT NULL DEFAULT '',
	TabType VARCHAR(20) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE im_contacts (
	UserID VARCHAR(100) NOT NULL,
	ContactID VARCHAR(100) NOT NULL,
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ company content
CREATE TABLE content_announcements (
	AnnouncementID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	AnnouncementDate DATETIME NULL,
	AnnouncementHeader VARCHAR(255) NOT NULL DEFAULT '',
	AnnouncementText TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_companynews (
	NewsID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	NewsDate DATETIME NULL,
	NewsText TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_calendar (
	DateID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	EventDate DATETIME NOT NULL,
	EventText TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_bulletinboard (
	MessageID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	Subject VARCHAR(255) NOT NULL DEFAULT '',
	Detail TEXT NULL,
	MessageDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_formsdocs (
	DocumentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	DocumentGroup VARCHAR(255) NOT NULL DEFAULT '',
	DocumentName VARCHAR(255) NOT NULL DEFAULT '',
	DocumentDesc TEXT NULL,
	DocumentLoc VARCHAR(1000) NOT NULL DEFAULT '',
	Restricted CHAR(1) NOT NULL DEFAULT 'N'
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_formsdocs_access (
	UserID VARCHAR(100) NOT NULL,
	DocID INT NOT NULL,
	KEY (DocID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_formsdocs_exclude (
	UserID VARCHAR(100) NOT NULL,
	DocID INT NOT NULL,
	KEY (DocID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_photoalbum (
	PhotoID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	PhotoGroup VARCHAR(255) NOT NULL DEFAULT '',
	PhotoName VARCHAR(255) NOT NULL DEFAULT '',
	PhotoDesc TEXT NULL,
	PhotoLoc VARCHAR(1000) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE content_quicklinks (
	QuickLinkID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	QuickLinkGroup VARCHAR(255) NOT NULL DEFAULT '',
	QuickLinkDesc VARCHAR(255) NOT NULL DEFAULT '',
	QuickLinkURL VARCHAR(1000) NOT NULL DEFAULT '',
	Restricted CHAR(1) NOT NULL DEFAULT 'N'
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_quicklinks_access (
	UserID VARCHAR(100) NOT NULL,
	QuickLinkID INT NOT NULL,
	KEY (QuickLinkID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_quicklinks_exclude (
	UserID VARCHAR(100) NOT NULL,
	QuickLinkID INT NOT NULL,
	KEY (QuickLinkID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ personal organiser
CREATE TABLE user_notes (
	NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	NoteDate DATETIME NULL,
	NoteText TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_tasks (
	TaskID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	TaskDesc VARCHAR(1000) NOT NULL DEFAULT '',
	TaskDate DATETIME NULL DEFAULT CURRENT_TIMESTAMP,
	DueDate DATETIME NULL,
	TaskStatus VARCHAR(50) NOT NULL DEFAULT 'Open',
	Priority VARCHAR(50) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_contacts (
	ContactID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	FName VARCHAR(100) NOT NULL DEFAULT '',
	LName VARCHAR(100) NOT NULL DEFAULT '',
	Address VARCHAR(255) NOT NULL DEFAULT '',
	City VARCHAR(100) NOT NULL DEFAULT '',
	State VARCHAR(50) NOT NULL DEFAULT '',
	Zip VARCHAR(20) NOT NULL DEFAULT '',
	Phone VARCHAR(50) NOT NULL DEFAULT '',
	Fax VARCHAR(50) NOT NULL DEFAULT '',
	Mobile VARCHAR(50) NOT NULL DEFAULT '',
	Email VARCHAR(255) NOT NULL DEFAULT '',
	Notes TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_favorites (
	FavoriteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	FavoriteDesc VARCHAR(255) NOT NULL DEFAULT '',
	FavoriteURL VARCHAR(1000) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- only renamed and deleted with a user (user_edit, users_groups)
CREATE TABLE user_links (
	UserID VARCHAR(100) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- StartCode/EndCode: the hour as a number, .5 for the half hour (8 = 8:00, 13.5 = 1:30pm)
CREATE TABLE user_events (
	EventID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	EventDesc VARCHAR(255) NOT NULL DEFAULT '',
	EventDetails TEXT NULL,
	EventDate DATETIME NULL,
	EventStartTime VARCHAR(20) NOT NULL DEFAULT '',
	EventEndTime VARCHAR(20) NOT NULL DEFAULT '',
	StartCode DOUBLE NOT NULL DEFAULT 0,
	EndCode DOUBLE NOT NULL DEFAULT 0,
	`Repeat` VARCHAR(20) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_events_daily (
	UserID VARCHAR(100) NOT NULL,
	EventID INT NOT NULL,
	KEY (EventID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_event_weekly (
	UserID VARCHAR(100) NOT NULL,
	EventID INT NOT NULL,
	DayOfWeek VARCHAR(20) NOT NULL DEFAULT '',
	KEY (EventID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_weatherzip (
	UserID VARCHAR(100) NOT NULL PRIMARY KEY,
	WeatherZipCode VARCHAR(20) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ charts
CREATE TABLE data_charts (
	ChartID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ChartGroup VARCHAR(255) NOT NULL DEFAULT '',
	ChartName VARCHAR(255) NOT NULL DEFAULT '',
	ChartDesc VARCHAR(255) NOT NULL DEFAULT '',
	ChartType VARCHAR(50) NOT NULL DEFAULT '',
	`3D` VARCHAR(10) NOT NULL DEFAULT '',
	Direction VARCHAR(50) NOT NULL DEFAULT '',
	BarShape VARCHAR(50) NOT NULL DEFAULT '',
	XAxisLabel VARCHAR(255) NOT NULL DEFAULT '',
	YAxisLabel VARCHAR(255) NOT NULL DEFAULT '',
	Items INT NOT NULL DEFAULT 0,
	`Groups` INT NOT NULL DEFAULT 0,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	LastUpdated DATETIME NULL,
	RTQuery TEXT NULL,
	ConnString VARCHAR(1000) NOT NULL DEFAULT '',
	-- selected by modPMCharts only; nothing writes it
	CID VARCHAR(10) NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- one row per bar group. RowID, Label_Value, CellType and GroupColor are what 001 modChartImage (the XML chart
-- feed) selects; nothing writes them.
CREATE TABLE data_chart_info (
	RowID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ChartID INT NOT NULL,
	ItemLabels TEXT NULL,
	GroupLabel VARCHAR(255) NOT NULL DEFAULT '',
	Color VARCHAR(20) NOT NULL DEFAULT '',
	Dataset TEXT NULL,
	Label_Value VARCHAR(255) NULL,
	CellType VARCHAR(50) NULL,
	GroupColor VARCHAR(20) NULL,
	KEY (ChartID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE data_chart_items (
	ChartID INT NOT NULL,
	ItemNum INT NOT NULL DEFAULT 0,
	ItemLabel VARCHAR(255) NOT NULL DEFAULT '',
	ItemColor VARCHAR(20) NOT NULL DEFAULT '',
	PieValue DOUBLE NOT NULL DEFAULT 0,
	KEY (ChartID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- per-user staging of the chart wizard (chart_add2, charts_edit) for its preview (002 modChartImage)
CREATE TABLE data_tmp_charts (
	UserID VARCHAR(100) NOT NULL,
	ChartGroup VARCHAR(255) NOT NULL DEFAULT '',
	ChartName VARCHAR(255) NOT NULL DEFAULT '',
	ChartDesc VARCHAR(255) NOT NULL DEFAULT '',
	ChartType VARCHAR(50) NOT NULL DEFAULT '',
	`3D` VARCHAR(10) NOT NULL DEFAULT '',
	Direction VARCHAR(50) NOT NULL DEFAULT '',
	BarShape VARCHAR(50) NOT NULL DEFAULT '',
	XAxisLabel VARCHAR(255) NOT NULL DEFAULT '',
	YAxisLabel VARCHAR(255) NOT NULL DEFAULT '',
	Items INT NOT NULL DEFAULT 0,
	`Groups` INT NOT NULL DEFAULT 0,
	RT VARCHAR(10) NOT NULL DEFAULT '',
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE data_tmp_chart_info (
	UserID VARCHAR(100) NOT NULL,
	ItemLabels TEXT NULL,
	GroupLabel VARCHAR(255) NOT NULL DEFAULT '',
	Color VARCHAR(20) NOT NULL DEFAULT '',
	Dataset TEXT NULL,
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE data_tmp_chart_items (
	UserID VARCHAR(100) NOT NULL,
	ChartID INT NULL,
	ItemNum INT NOT NULL DEFAULT 0,
	ItemLabel VARCHAR(255) NOT NULL DEFAULT '',
	ItemColor VARCHAR(20) NOT NULL DEFAULT '',
	PieValue DOUBLE NOT NULL DEFAULT 0,
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_charts_access (
	UserID VARCHAR(100) NOT NULL,
	ChartID INT NOT NULL,
	KEY (ChartID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_charts_exclude (
	UserID VARCHAR(100) NOT NULL,
	ChartID INT NOT NULL,
	KEY (ChartID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ KPIs and metrics
-- CurrentVal holds the value or the query ("select ...") that yields it
CREATE TABLE data_kpi (
	KPIID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	KPIName VARCHAR(255) NOT NULL DEFAULT '',
	KPIDesc VARCHAR(255) NOT NULL DEFAULT '',
	KPIGroup VARCHAR(255) NOT NULL DEFAULT '',
	UpperLimit DOUBLE NOT NULL DEFAULT 0,
	TargetGoal VARCHAR(50) NOT NULL DEFAULT '',
	TargetGoalOperator VARCHAR(20) NOT NULL DEFAULT '',
	CurrentVal TEXT NULL,
	NormalZoneStart DOUBLE NOT NULL DEFAULT 0,
	NormalZoneEnd DOUBLE NOT NULL DEFAULT 0,
	WarningZoneStart DOUBLE NOT NULL DEFAULT 0,
	WarningZoneEnd DOUBLE NOT NULL DEFAULT 0,
	DangerZoneStart DOUBLE NOT NULL DEFAULT 0,
	DangerZoneEnd DOUBLE NOT NULL DEFAULT 0,
	LastUpdated DATETIME NULL,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	ConnString VARCHAR(1000) NOT NULL DEFAULT '',
	ServerName VARCHAR(255) NOT NULL DEFAULT '',
	DBName VARCHAR(255) NOT NULL DEFAULT '',
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	Password VARCHAR(100) NOT NULL DEFAULT '',
	DBType VARCHAR(50) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- per-user staging of the KPI wizard for its preview (kpi_image)
CREATE TABLE data_tmp_kpi (
	UserID VARCHAR(100) NOT NULL,
	KPIName VARCHAR(255) NOT NULL DEFAULT '',
	KPIGroup VARCHAR(255) NOT NULL DEFAULT '',
	UpperLimit DOUBLE NOT NULL DEFAULT 0,
	TargetGoal VARCHAR(50) NOT NULL DEFAULT '',
	TargetGoalOperator VARCHAR(20) NOT NULL DEFAULT '',
	CurrentVal VARCHAR(255) NOT NULL DEFAULT '0',
	NormalZoneStart DOUBLE NOT NULL DEFAULT 0,
	NormalZoneEnd DOUBLE NOT NULL DEFAULT 0,
	WarningZoneStart DOUBLE NOT NULL DEFAULT 0,
	WarningZoneEnd DOUBLE NOT NULL DEFAULT 0,
	DangerZoneStart DOUBLE NOT NULL DEFAULT 0,
	DangerZoneEnd DOUBLE NOT NULL DEFAULT 0,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	KEY (UserID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_kpi_access (
	UserID VARCHAR(100) NOT NULL,
	KPIID INT NOT NULL,
	KEY (KPIID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_kpi_exclude (
	UserID VARCHAR(100) NOT NULL,
	KPIID INT NOT NULL,
	KEY (KPIID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MetricValue holds the value or the query that yields it; MetricType is written as '(<type>)'
CREATE TABLE data_metrics (
	MetricID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	MetricDesc VARCHAR(255) NOT NULL DEFAULT '',
	MetricGroup VARCHAR(255) NOT NULL DEFAULT '',
	MetricType VARCHAR(50) NULL,
	MetricValue TEXT NULL,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	ConnString VARCHAR(1000) NOT NULL DEFAULT '',
	ServerName VARCHAR(255) NOT NULL DEFAULT '',
	DBName VARCHAR(255) NOT NULL DEFAULT '',
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	Password VARCHAR(100) NOT NULL DEFAULT '',
	DBType VARCHAR(50) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- MetricID is a metric's id, or for '~t~'+UserID rows the TabID of a secured tab
CREATE TABLE user_metrics_access (
	UserID VARCHAR(100) NOT NULL,
	MetricID INT NOT NULL,
	KEY (MetricID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_metrics_exclude (
	UserID VARCHAR(100) NOT NULL,
	MetricID INT NOT NULL,
	KEY (MetricID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ reports and documents
-- ReportType: 'Document', 'Link', 'OLAP', 'realtime', or 'c~<TabID>' for a documents tab's files
CREATE TABLE data_reports (
	ReportID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ReportType VARCHAR(50) NOT NULL DEFAULT '',
	ReportGroup VARCHAR(255) NOT NULL DEFAULT '',
	ReportName VARCHAR(255) NOT NULL DEFAULT '',
	ReportDesc TEXT NULL,
	ReportURL VARCHAR(1000) NOT NULL DEFAULT '',
	LastUpdated DATETIME NULL,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	OLAPServer VARCHAR(255) NOT NULL DEFAULT '',
	OLAPDB VARCHAR(255) NOT NULL DEFAULT '',
	OLAPCube VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE data_reports_olapviews (
	ReportID INT NOT NULL,
	Owner VARCHAR(100) NOT NULL DEFAULT '',
	Public CHAR(1) NOT NULL DEFAULT 'N',
	ViewName VARCHAR(255) NOT NULL DEFAULT '',
	ViewDesc VARCHAR(255) NOT NULL DEFAULT '',
	Presentation MEDIUMTEXT NULL,
	KEY (ReportID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- the real-time report wizard (reports_addRT3) and its viewer (report_custom_template), keyed by WorkID
CREATE TABLE data_tmp_reports (
	WorkID VARCHAR(255) NOT NULL,
	RTTmpCreate TEXT NULL,
	RTTimeStamp VARCHAR(255) NOT NULL DEFAULT '',
	ReportType VARCHAR(50) NOT NULL DEFAULT '',
	ReportName VARCHAR(255) NOT NULL DEFAULT '',
	ReportDesc TEXT NULL,
	ReportGroup VARCHAR(255) NOT NULL DEFAULT '',
	ReportURL VARCHAR(1000) NOT NULL DEFAULT '',
	LastUpdated DATETIME NULL,
	Active CHAR(1) NOT NULL DEFAULT 'Y',
	Restricted CHAR(1) NOT NULL DEFAULT 'N',
	RTSourceType VARCHAR(50) NOT NULL DEFAULT '',
	RTSource TEXT NULL,
	RTHeader MEDIUMTEXT NULL,
	RTConnString VARCHAR(1000) NOT NULL DEFAULT '',
	RTDBType VARCHAR(50) NOT NULL DEFAULT '',
	RTSvrName VARCHAR(255) NOT NULL DEFAULT '',
	RTDBName VARCHAR(255) NOT NULL DEFAULT '',
	RTUID VARCHAR(100) NOT NULL DEFAULT '',
	RTPwd VARCHAR(100) NOT NULL DEFAULT '',
	KEY (WorkID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE lkp_reportfields (
	WorkID VARCHAR(255) NOT NULL,
	FieldNum INT NOT NULL DEFAULT 0,
	DBField VARCHAR(255) NOT NULL DEFAULT '',
	FieldLabel VARCHAR(255) NOT NULL DEFAULT '',
	FieldTooltip VARCHAR(1000) NOT NULL DEFAULT '',
	DataType VARCHAR(50) NOT NULL DEFAULT '',
	IncludeField CHAR(1) NOT NULL DEFAULT 'N',
	IsTotalField CHAR(1) NOT NULL DEFAULT 'N',
	IsCriteria CHAR(1) NOT NULL DEFAULT 'N',
	CriteriaItems TEXT NULL,
	UpdateDate DATETIME NULL,
	KEY (WorkID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_reports_access (
	UserID VARCHAR(100) NOT NULL,
	ReportID INT NOT NULL,
	KEY (ReportID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE user_reports_exclude (
	UserID VARCHAR(100) NOT NULL,
	ReportID INT NOT NULL,
	KEY (ReportID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ lead tracking
CREATE TABLE leadstracking_contacts (
	ContactID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	Owner VARCHAR(255) NOT NULL DEFAULT '',
	Company VARCHAR(255) NOT NULL DEFAULT '',
	Title VARCHAR(255) NOT NULL DEFAULT '',
	Status VARCHAR(50) NULL,
	FName VARCHAR(100) NOT NULL DEFAULT '',
	LName VARCHAR(100) NOT NULL DEFAULT '',
	Address VARCHAR(255) NOT NULL DEFAULT '',
	City VARCHAR(100) NOT NULL DEFAULT '',
	State VARCHAR(50) NOT NULL DEFAULT '',
	Zip VARCHAR(20) NOT NULL DEFAULT '',
	Phone VARCHAR(50) NOT NULL DEFAULT '',
	Fax VARCHAR(50) NOT NULL DEFAULT '',
	Mobile VARCHAR(50) NOT NULL DEFAULT '',
	Email VARCHAR(255) NOT NULL DEFAULT '',
	Notes TEXT NULL,
	LastActivityDate DATETIME NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE leadstracking_notes (
	NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	UserID VARCHAR(100) NOT NULL DEFAULT '',
	ContactID INT NOT NULL,
	NoteDate DATETIME NOT NULL,
	NoteText TEXT NULL,
	KEY (ContactID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ project management
CREATE TABLE pm_client (
	ClientID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ClientName VARCHAR(255) NOT NULL DEFAULT '',
	Notes TEXT NULL
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Status is a percentage ('0'..'100'); ProjectType names a workflow_requesttype (a project template)
CREATE TABLE pm_project (
	ProjectID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectName VARCHAR(255) NOT NULL DEFAULT '',
	ClientID INT NULL,
	Category VARCHAR(255) NULL,
	ProjectType VARCHAR(255) NOT NULL DEFAULT '',
	Requestor VARCHAR(255) NOT NULL DEFAULT '',
	Owner VARCHAR(255) NULL,
	-- every project has both dates (dlgPMAddProject sets them; modPMClients and dlgPMEditProject read them as dates)
	StartDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
	DueDate DATETIME NOT NULL DEFAULT CURRENT_TIMESTAMP,
	Priority VARCHAR(50) NOT NULL DEFAULT '',
	Status VARCHAR(20) NOT NULL DEFAULT '0',
	Description TEXT NULL,
	Comments TEXT NULL,
	-- target % complete at year end (modPMScorecard); nothing writes it
	TargetYearEnd DOUBLE NULL,
	AssignedToEmail VARCHAR(255) NOT NULL DEFAULT '',
	RequestorEmail VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_projectnotes (
	NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	NoteDate DATETIME NULL,
	NoteText TEXT NULL,
	NoteAuthor VARCHAR(255) NOT NULL DEFAULT '',
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_projecthistory (
	HistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	HistoryDate DATETIME NULL,
	Action VARCHAR(255) NOT NULL DEFAULT '',
	ActionResult VARCHAR(255) NOT NULL DEFAULT '',
	User VARCHAR(255) NOT NULL DEFAULT '',
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_projectattachment (
	AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	AttachmentLoc VARCHAR(1000) NOT NULL DEFAULT '',
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_team (
	TeamID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NOT NULL,
	Name VARCHAR(255) NOT NULL DEFAULT '',
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- the task list of a project template: ProjectID is workflow_requesttype.ID
CREATE TABLE pm_projecttasks (
	ProjectID INT NOT NULL,
	TaskDesc VARCHAR(1000) NOT NULL DEFAULT '',
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- TaskID is workflow_request.RequestID (a project's tasks are workflow requests)
CREATE TABLE pm_deliverables (
	DeliverableID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	TaskID INT NOT NULL,
	TmpID INT NULL,
	DeliverableName VARCHAR(255) NOT NULL DEFAULT '',
	StartDate DATETIME NULL,
	DueDate DATETIME NULL,
	Owner VARCHAR(255) NOT NULL DEFAULT '',
	OwnerOther VARCHAR(255) NOT NULL DEFAULT '',
	Priority VARCHAR(50) NOT NULL DEFAULT '',
	Status VARCHAR(20) NOT NULL DEFAULT '0',
	ScopeAdherence VARCHAR(255) NOT NULL DEFAULT '',
	ScheduleAdherence VARCHAR(255) NOT NULL DEFAULT '',
	BudgetAdherence VARCHAR(255) NOT NULL DEFAULT '',
	ChangeOrder VARCHAR(255) NOT NULL DEFAULT '',
	Comments TEXT NULL,
	KEY (TaskID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_task_attachment (
	AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	TaskID INT NOT NULL,
	AttachmentLoc VARCHAR(1000) NOT NULL DEFAULT '',
	KEY (TaskID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE pm_deliverable_attachment (
	AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	DeliverableID INT NOT NULL,
	AttachmentLoc VARCHAR(1000) NOT NULL DEFAULT '',
	KEY (DeliverableID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ------------------------------------------------------------------ request workflow (003) and PM tasks
-- RequestType is unique: dlgSHWorkflowAdminAddType and dlgPMTemplatesAdd report a duplicate name by the failing insert
CREATE TABLE workflow_requesttype (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	RequestType VARCHAR(255) NOT NULL DEFAULT '',
	UNIQUE KEY (RequestType)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- Status: a percentage ('0'..'100') or a word such as 'Complete'; Time and TimeEstimate are hours as typed
CREATE TABLE workflow_request (
	RequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NULL,
	RequestType VARCHAR(255) NOT NULL DEFAULT '',
	Department VARCHAR(255) NOT NULL DEFAULT '',
	Requestor VARCHAR(255) NOT NULL DEFAULT '',
	RequestDate DATETIME NULL,
	DeploymentDate DATETIME NULL,
	CompleteDate DATETIME NULL,
	AssignedTo VARCHAR(255) NOT NULL DEFAULT '',
	Priority VARCHAR(50) NOT NULL DEFAULT '',
	Status VARCHAR(50) NOT NULL DEFAULT '',
	Subject VARCHAR(255) NOT NULL DEFAULT '',
	Description TEXT NULL,
	Notes TEXT NULL,
	AssignedToEmail VARCHAR(255) NOT NULL DEFAULT '',
	RequestorEmail VARCHAR(255) NOT NULL DEFAULT '',
	Dependencies TEXT NULL,
	Time VARCHAR(20) NULL,
	TimeEstimate VARCHAR(20) NULL,
	KEY (ProjectID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- written only by dlgSHWorkflowAddRequest and dlgSHWorkflowAddProject
CREATE TABLE workflow_request_project (
	RequestID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	ProjectID INT NULL,
	RequestType VARCHAR(255) NOT NULL DEFAULT '',
	Department VARCHAR(255) NOT NULL DEFAULT '',
	Requestor VARCHAR(255) NOT NULL DEFAULT '',
	RequestDate DATETIME NULL,
	DeploymentDate DATETIME NULL,
	AssignedTo VARCHAR(255) NOT NULL DEFAULT '',
	Priority VARCHAR(50) NOT NULL DEFAULT '',
	Status VARCHAR(50) NOT NULL DEFAULT '',
	Subject VARCHAR(255) NOT NULL DEFAULT '',
	Description TEXT NULL,
	AssignedToEmail VARCHAR(255) NOT NULL DEFAULT '',
	RequestorEmail VARCHAR(255) NOT NULL DEFAULT ''
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE workflow_requestnotes (
	NoteID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	RequestID INT NOT NULL,
	NoteDate DATETIME NULL,
	NoteText TEXT NULL,
	NoteAuthor VARCHAR(255) NOT NULL DEFAULT '',
	KEY (RequestID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE workflow_requesthistory (
	HistoryID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	RequestID INT NOT NULL,
	HistoryDate DATETIME NULL,
	Action VARCHAR(255) NOT NULL DEFAULT '',
	ActionResult VARCHAR(255) NOT NULL DEFAULT '',
	User VARCHAR(255) NOT NULL DEFAULT '',
	KEY (RequestID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE workflow_requestattachments (
	AttachmentID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	RequestID INT NOT NULL,
	AttachmentFileLoc VARCHAR(1000) NOT NULL DEFAULT '',
	KEY (RequestID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- the important-date labels of a request type, and their values per request (SH workflow)
CREATE TABLE workflow_dates (
	ID INT NOT NULL AUTO_INCREMENT PRIMARY KEY,
	RequestTypeID INT NOT NULL,
	DateDesc VARCHAR(255) NOT NULL DEFAULT '',
	KEY (RequestTypeID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

CREATE TABLE workflow_date_entry (
	RequestID INT NOT NULL,
	DateLabelID INT NOT NULL,
	DateEntryValue DATETIME NULL,
	KEY (RequestID)
) ENGINE=InnoDB DEFAULT CHARSET=utf8mb4;

-- ================================================================== seed: a fresh install, not activated

-- the one settings row: trial not activated (login.aspx sends to activate_trial.aspx), no licence key
INSERT INTO intranet (CompanyName, TagLine, LogoWidth, LogoHeight, IM, DefaultColor, AdminHelpBox, NTAuthenticate,
	WeatherZip, LKey, ServerName, trialactivated, MActivation, AccessMode)
VALUES ('My Company', 'Company Intranet', 0, 0, 'N', '336699', 'y', 'N', '', NULL, NULL, 'N', 'N', 'Y');

INSERT INTO user_group (GroupID, GroupDesc) VALUES (1, 'Administration');

-- the administrator: no password yet, the first login sets it (login.aspx -> set_pwd.aspx)
INSERT INTO user_info (UserID, Password, FName, LName, GroupID, Admin, Active)
VALUES ('admin', NULL, 'Administrator', '', 1, 'Y', 'Y');

-- the licensed applications (security.aspx activates them by AppID; CID '0' = not licensed) and the ten
-- empty external application slots of modApp1..modApp10 (external_apps_edit's cleared state)
INSERT INTO applications (AppID, AppType, AppName, AppDesc, AppURL, AppGroup, Restricted, Active, CID) VALUES
	(1, 'pm', 'Project Management', 'Clients, projects, tasks and deliverables', '', 'Applications', 'N', 'Y', '0'),
	(2, 'workflow', 'Request & Workflow', 'Requests and their workflow', '', 'Applications', 'N', 'Y', '0'),
	(3, 'leadtracking', 'Lead Tracking', 'Sales leads and their notes', '', 'Applications', 'N', 'Y', '0'),
	(1, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(2, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(3, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(4, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(5, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(6, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(7, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(8, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(9, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0'),
	(10, 'External', 'None Selected', '-', '-', '', 'N', 'N', '0');

-- the Portals menu groups; 10 is the one external_apps_edit puts a configured modApp slot in
INSERT INTO portal_group (GroupID, GroupDesc) VALUES
	(1, 'Company'),
	(2, 'My Organizer'),
	(3, 'Charts & Reports'),
	(4, 'Project Management'),
	(5, 'Sales'),
	(6, 'Workflow'),
	(7, 'Tools'),
	(10, 'External Applications');

-- every module of the dashboard. PortalIDs 2, 4, 5, 8, 10, 11, 18, 22, 23 and 24 are the admin rights that
-- security.aspx grants and the modules check (modMgtReports 4, modMgtReportsForms 8, modCharts 10, modKPI 11,
-- modQuickLinks 18).
INSERT INTO portals (PortalID, PortalName, PortalDesc, GroupID, Dialog, InitWidth, InitHeight, MaxOffLeft, MaxOffTop) VALUES
	(1, 'modBulletinBoard', 'Bulletin Board', 1, 'add', 300, 250, 150, 100),
	(2, 'modCalendar', 'Company Calendar', 1, 'none', 300, 260, 150, 100),
	(3, 'modNotes', 'My Notes', 2, 'add', 300, 250, 150, 100),
	(4, 'modReports', 'Reports', 3, 'edit', 350, 300, 150, 100),
	(5, 'modCompanyNews', 'Company News', 1, 'none', 300, 250, 150, 100),
	(6, 'modTasks', 'My Tasks', 2, 'add', 300, 250, 150, 100),
	(7, 'modContacts', 'My Contacts', 2, 'add', 400, 250, 150, 100),
	(8, 'modReportsForms', 'Documents', 1, 'none', 350, 300, 150, 100),
	(9, 'modFavorites', 'My Favorites', 2, 'edit', 300, 250, 150, 100),
	(10, 'modCharts', 'Charts', 3, 'edit', 400, 320, 150, 100),
	(11, 'modMetrics', 'Metrics', 3, 'edit', 350, 300, 150, 100),
	(12, 'modDayPlanner', 'My Day Planner', 2, 'none', 300, 400, 150, 100),
	(13, 'modWeather', 'Weather', 7, 'edit', 300, 250, 150, 100),
	(14, 'modPhoneList', 'Phone List', 1, 'none', 400, 300, 150, 100),
	(15, 'modCompanyForms', 'Company Forms', 1, 'none', 300, 250, 150, 100),
	(16, 'modSmCalendar', 'Calendar', 7, 'none', 220, 220, 150, 100),
	(17, 'modNewsHeadlines', 'News Headlines', 7, 'none', 350, 300, 150, 100),
	(18, 'modQuickLinks', 'Quick Links', 1, 'none', 300, 250, 150, 100),
	(19, 'modCalc', 'Calculator', 7, 'none', 250, 250, 150, 100),
	(20, 'modDictionary', 'Dictionary', 7, 'none', 300, 200, 150, 100),
	(21, 'modSearchEngines', 'Search Engines', 7, 'none', 300, 200, 150, 100),
	(22, 'modAnnouncements', 'Announcements', 1, 'none', 300, 250, 150, 100),
	(23, 'modPhotoAlbum', 'Photo Album', 1, 'none', 350, 300, 150, 100),
	(24, 'modKPI', 'Key Performance Indicators', 3, 'edit', 400, 320, 150, 100),
	(25, 'modLeadTracking', 'Lead Tracking', 5, 'add', 600, 320, 150, 100),
	(26, 'modPMClients', 'Clients & Projects', 4, 'none', 600, 350, 150, 100),
	(27, 'modPMMyTasks', 'Project Tasks', 4, 'none', 500, 300, 150, 100),
	(28, 'modPMMyTaskCalendar', 'Project Task Calendar', 4, 'none', 400, 350, 150, 100),
	(29, 'modPMScorecard', 'Project Scorecard', 4, 'none', 500, 300, 150, 100),
	(30, 'modPMTimeScorecard', 'Project Time Scorecard', 4, 'none', 500, 300, 150, 100),
	(31, 'modPMCharts', 'Project Charts', 4, 'none', 400, 320, 150, 100),
	(32, 'modSHPMDependencies', 'Task Dependencies', 4, 'none', 500, 300, 150, 100),
	(33, 'modSHPMKeyMetrics', 'Project Key Metrics', 4, 'none', 500, 300, 150, 100),
	(34, 'modSHPMTasksNearDue', 'Tasks Nearing Due Date', 4, 'none', 500, 300, 150, 100),
	(35, 'modSHPMTasksPastDue', 'Tasks Past Due', 4, 'none', 500, 300, 150, 100),
	(36, 'modAppRequest', 'Requests', 6, 'none', 600, 350, 150, 100),
	(37, 'modAppLogin', 'Application Login', 7, 'none', 300, 200, 150, 100),
	(38, 'modBCMJobs', 'BCM Jobs', 7, 'none', 400, 300, 150, 100),
	(39, 'modSymposium', 'Call Center Statistics', 7, 'none', 600, 350, 150, 100),
	(40, 'modReportsCH', 'Reports CH', 3, 'none', 350, 300, 150, 100),
	(41, 'MyMain', 'My Daily Summary', 2, 'none', 350, 350, 150, 100),
	(42, 'modSHAppRequest', 'Requests with Projects', 6, 'none', 600, 350, 150, 100),
	(51, 'modApp1', NULL, NULL, 'none', 400, 300, 150, 100),
	(52, 'modApp2', NULL, NULL, 'none', 400, 300, 150, 100),
	(53, 'modApp3', NULL, NULL, 'none', 400, 300, 150, 100),
	(54, 'modApp4', NULL, NULL, 'none', 400, 300, 150, 100),
	(55, 'modApp5', NULL, NULL, 'none', 400, 300, 150, 100),
	(56, 'modApp6', NULL, NULL, 'none', 400, 300, 150, 100),
	(57, 'modApp7', NULL, NULL, 'none', 400, 300, 150, 100),
	(58, 'modApp8', NULL, NULL, 'none', 400, 300, 150, 100),
	(59, 'modApp9', NULL, NULL, 'none', 400, 300, 150, 100),
	(60, 'modApp10', NULL, NULL, 'none', 400, 300, 150, 100);

-- every admin right for the administrator: the ones security.aspx grants (0 = tabs), and those of the two
-- modules whose admin pages exist but which security.aspx does not list (Weather 13, Company Forms 15)
INSERT INTO admin_security (UserID, PortalID) VALUES
	('admin', 0), ('admin', 2), ('admin', 4), ('admin', 5), ('admin', 8), ('admin', 10), ('admin', 11),
	('admin', 13), ('admin', 15), ('admin', 18), ('admin', 22), ('admin', 23), ('admin', 24);

-- the administrator's view 1, which the workspace opens for the admin (WebForm2) and which users see too;
-- user_add copies the admin's modules to every new user
INSERT INTO user_views (UserID, ViewID, ViewName, ViewDesc) VALUES ('admin', 1, 'Home', 'Home');

INSERT INTO user_portals (UserID, ViewID, PortalID, PortalName, X, Y, Width, Height) VALUES
	('admin', 1, 22, 'modAnnouncements', 10, 10, 300, 250),
	('admin', 1, 5, 'modCompanyNews', 320, 10, 300, 250),
	('admin', 1, 2, 'modCalendar', 630, 10, 300, 260),
	('admin', 1, 18, 'modQuickLinks', 10, 270, 300, 250);

-- a documents tab: tabs_add numbers a new tab max(TabID)+1 and fails on an empty table
INSERT INTO intranet_tabs (TabID, TabName, TabDesc, Page, TabType) VALUES (1, 'Documents', 'Documents', 'documents.aspx?p=1', 'DocRep');
