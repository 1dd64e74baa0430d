-- Part of the SQL Server stand-in: the T-SQL built-ins the library's SQL uses that PostgreSQL
-- lacks under these names.
CREATE FUNCTION isnull(anycompatible, anycompatible) RETURNS anycompatible AS 'SELECT coalesce($1, $2)' LANGUAGE sql IMMUTABLE;
CREATE FUNCTION tsql_concat(text, text) RETURNS text AS 'SELECT $1 || $2' LANGUAGE sql IMMUTABLE;
CREATE OPERATOR + (LEFTARG = text, RIGHTARG = text, FUNCTION = tsql_concat);
