-- Tables read by Default.aspx and TaskInfo.asmx, with a small sample.
DROP TABLE IF EXISTS GanttData;
DROP TABLE IF EXISTS Names;
DROP TABLE IF EXISTS Teams;

CREATE TABLE Names (
    ContactId INT NOT NULL PRIMARY KEY,
    ContactFirstName VARCHAR(50) NOT NULL,
    ContactLastName VARCHAR(50) NOT NULL,
    IsActive INT NOT NULL
);

CREATE TABLE Teams (
    TeamId INT NOT NULL PRIMARY KEY,
    TeamName VARCHAR(50) NOT NULL,
    IsActive INT NOT NULL
);

CREATE TABLE GanttData (
    TaskId INT NOT NULL PRIMARY KEY,
    ProjectId INT NOT NULL,
    ParentId INT NULL,
    TaskName VARCHAR(100) NOT NULL,
    StartDate DATE NOT NULL,
    EndDate DATE NOT NULL,
    Duration INT NOT NULL,
    Progress INT NOT NULL,
    Predecessor VARCHAR(50) NULL,
    WBS VARCHAR(50) NULL,
    ResourceId INT NOT NULL,
    TeamId INT NOT NULL,
    Investigate INT NOT NULL
);

INSERT INTO Names (ContactId, ContactFirstName, ContactLastName, IsActive) VALUES
    (1, 'Ada', 'Lovelace', 1),
    (2, 'Grace', 'Hopper', 1),
    (3, 'Alan', 'Turing', 0),
    (4, 'Charles', 'Babbage', 1),
    (5, 'Anne', 'Hopper', 1);

INSERT INTO Teams (TeamId, TeamName, IsActive) VALUES
    (1, 'Design', 1),
    (2, 'Build', 1),
    (3, 'Legacy', 0),
    (4, 'Assurance', 1);

INSERT INTO GanttData (TaskId, ProjectId, ParentId, TaskName, StartDate, EndDate, Duration, Progress, Predecessor, WBS, ResourceId, TeamId, Investigate) VALUES
    (1, 660, NULL, 'Plan', '2016-02-03', '2016-02-08', 5, 100, NULL, '1', 1, 1, 0),
    (2, 660, 1, 'Gather requirements', '2016-02-03', '2016-02-05', 3, 100, NULL, '1.1', 2, 1, 0),
    (5, 660, NULL, 'Build', '2016-02-10', '2016-02-24', 10, 40, '1FS', '3', 2, 3, 1),
    (3, 660, NULL, 'Design', '2016-02-10', '2016-02-17', 5, 60, '1FS', '2', 3, 2, 0),
    (4, 660, 3, 'Draw screens', '2016-02-10', '2016-02-12', 2, 50, NULL, '2.1', 4, 1, 0),
    (6, 660, NULL, 'Release', '2016-11-21', '2016-11-22', 1, 0, '5FS', '4', 5, 4, 1),
    (7, 661, NULL, 'Other project', '2016-01-04', '2016-01-08', 5, 0, NULL, '1', 1, 1, 0),
    (8, 660, NULL, 'Kickoff', '2016-01-20', '2016-01-20', 0, 100, NULL, '0', 4, 4, 0);
