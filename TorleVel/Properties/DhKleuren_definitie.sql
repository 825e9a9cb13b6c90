CREATE TABLE Tab_Kleuren (ID uniqueidentifier NOT NULL PRIMARY KEY, Naam nvarchar(100) NOT NULL, Alias nvarchar(100) NULL, Gamma nvarchar(100) NOT NULL, R tinyint NULL, G tinyint NULL, B tinyint NULL, A tinyint NULL);
CREATE TABLE Tab_Metadata (Formaatversie nvarchar(10) NOT NULL, Mutatienummer bigint NOT NULL, LaatstGewijzigd datetime NOT NULL);
INSERT INTO Tab_Metadata (Formaatversie, Mutatienummer, LaatstGewijzigd) VALUES ('1.1', 1, GETDATE());
