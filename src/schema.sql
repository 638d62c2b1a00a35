create table layer (id int, name text);
create table region (layer int, id int, geom geometry);
create table data_part (id int, name text);
create table data_entry (id int, layer int, part int, name text, denominator int, acs_table text);
create table region_data (layer int, region int, entry int, value float8);
create table plan_type (name text, districts int, updated timestamp);
create table census_geometry (updated timestamp, content bytea);
create table cloud_file (directory text, name text, updated timestamp, content bytea);
