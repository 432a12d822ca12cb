-- Sample Configuration Manager site data for the SQL Server stand-in: its two views as tables.
CREATE TABLE v_GS_COMPUTER_SYSTEM (ResourceID INTEGER, Manufacturer0 TEXT);
CREATE TABLE v_GS_SYSTEM_ENCLOSURE (ResourceID INTEGER, SerialNumber0 TEXT, Tag0 TEXT);
INSERT INTO v_GS_COMPUTER_SYSTEM VALUES (1, 'Torritix Inc.'), (2, 'TORRITIX'), (3, 'Contoso Ltd.'), (4, 'Torritix Inc.'), (5, 'Torritix Inc.');
INSERT INTO v_GS_SYSTEM_ENCLOSURE VALUES (1, 'ABC1234', 'System Enclosure 0'), (2, 'DEF5678', 'System Enclosure 0'), (3, 'GHI9012', 'System Enclosure 0'),
    (4, 'JKL3456', 'System Enclosure 1'), (5, NULL, 'System Enclosure 0');
