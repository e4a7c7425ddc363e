-- The MvcDemo database (SQLite). Text compared without case, as on SQL Server, is COLLATE NOCASE.
CREATE TABLE ContactReasons (
    ContactReasonId INTEGER PRIMARY KEY,
    ContactReasonText TEXT NOT NULL COLLATE NOCASE);
CREATE TABLE Addresses (
    AddressId INTEGER PRIMARY KEY,
    Street TEXT NOT NULL COLLATE NOCASE,
    ZipCode TEXT COLLATE NOCASE,
    City TEXT NOT NULL COLLATE NOCASE,
    Country TEXT NOT NULL COLLATE NOCASE);
CREATE TABLE Users (
    UserId INTEGER PRIMARY KEY,
    UserName TEXT NOT NULL UNIQUE COLLATE NOCASE,
    Password TEXT NOT NULL,
    Role INTEGER NOT NULL,
    ShippingAddressId INTEGER REFERENCES Addresses (AddressId),
    BillingAddressId INTEGER REFERENCES Addresses (AddressId));
CREATE TABLE Messages (
    MessageId INTEGER PRIMARY KEY,
    Name TEXT NOT NULL COLLATE NOCASE,
    Email TEXT NOT NULL COLLATE NOCASE,
    ContactReasonId INTEGER REFERENCES ContactReasons (ContactReasonId),
    Subject TEXT NOT NULL COLLATE NOCASE,
    Message TEXT NOT NULL COLLATE NOCASE);

INSERT INTO ContactReasons VALUES (1, 'I like this site'), (2, 'I am disappointed'), (3, 'Something else');
INSERT INTO Addresses VALUES (1, '1 Main Street', '10001', 'New York', 'USA'), (2, '2 Market Square', 'EC1A', 'London', 'UK');
INSERT INTO Users VALUES (1, 'admin', 'admin', 1, 1, 2), (2, 'user', 'user', 2, NULL, NULL);
